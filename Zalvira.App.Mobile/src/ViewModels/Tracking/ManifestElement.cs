/*
 * Wraps one trackable of a container manifest for display. The constructor copies a barcode, a
 * title and an image name from an item or a container. Every set of IsSelected calls back to the
 * owning screen so it can re-raise its shelving-ready state.
 */
using System;
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.Properties;
using Zalvira.Biz.Barcodes;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.App.Mobile.ViewModels.Tracking
{
    public class ManifestElement : ViewModelBase
    {
        /// <summary>
        /// Supplied by the owner and invoked after every set of IsSelected. The call follows
        /// SetProperty unconditionally, so it runs even when the value is unchanged.
        /// </summary>
        private Action ReadyToShelveNotification;
        public Trackable Trackable { get; set; }

        #region Public Methods
        private Boolean _IsSelected;
        public Boolean IsSelected
        {
            get { return _IsSelected; }
            set { SetProperty(ref this._IsSelected, value); ReadyToShelveNotification?.Invoke(); }
        }

        private Boolean _IsItem;
        public Boolean IsItem
        {
            get { return _IsItem; }
            set { SetProperty(ref this._IsItem, value); }
        }

        private String _Barcode;
        public String Barcode
        {
            get { return _Barcode; }
            set { SetProperty(ref this._Barcode, value); }
        }

        private String _Title;
        public String Title
        {
            get { return _Title; }
            set { SetProperty(ref this._Title, value); }
        }

        private String _ImageSource;
        public String ImageSource
        {
            get { return _ImageSource; }
            private set { SetProperty(ref this._ImageSource, value); }
        }
        #endregion
        public ManifestElement(Trackable trackable, Action readyToShelveNotification, bool isSelected = false)
        {
            Trackable = trackable;
            // The callback is stored before IsSelected is set, so the initial selection is also
            // reported to the owner.
            ReadyToShelveNotification = readyToShelveNotification;
            this.IsSelected = isSelected;

            // Only items set IsItem, so a container leaves it false. A trackable that is neither
            // an item nor a container leaves Barcode, Title and ImageSource null.
            if (trackable is Item i)
            {
                Barcode = i.Barcode.Value;
                IsItem = true;
                ImageSource = "item.png";
                Title = i?.Product?.Title;
            }
            else
            {
                if (trackable is Container c)
                {
                    Barcode = c.Barcode.Value;
                    ImageSource = "picking.png";
                    Title = c.ContainerType?.Name;
                }
            }
        }
    }
}
