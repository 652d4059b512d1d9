/*
 * Wraps an auction item as a Trackable whose properties are set through the base SetProperty.
 * ItemID, ExternalBarcode, Product and Status are data members, while the image URL and the three
 * UI-state flags are kept out of the data contract. Barcode and DisplayID are computed from ItemID
 * on every read rather than stored. Assigning Product links the pair both ways by adding this item
 * to the product's Items list unless it is already there. The ID-taking constructors reject zero
 * and, like the Building constructor, start the item with a new Product whose list already holds
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MivoTec.Common;
using System.Runtime.Serialization;
using Zalvira.Biz.Barcodes;
using System.ComponentModel.DataAnnotations;
using Zalvira.WCF.Warehouse;
using Zalvira.WCF.Shipping;
using Zalvira.WCF.Core;


namespace Zalvira.WCF.Auction.Biz
{
	public class Item : Trackable //Tracking Wrapper for Auction Items
	{
		private int _ItemID;
		[DataMember]
		public int ItemID 
        { 
            get 
            {
                return _ItemID;
            } 
            set
            {
                SetProperty(ref _ItemID, value, "ItemID");
            }
        }

		private string _ExternalBarcode;
		[DataMember]
		public string ExternalBarcode 
        {
            get 
            {
                return _ExternalBarcode; 
            } 
            set
            {
                SetProperty(ref _ExternalBarcode, value, "ExternalBarcode");
            }
        }

        /// <summary>
        /// ImageURL and the flags below are marked IgnoreDataMember, so they are left out of the
        /// data contract.
        /// </summary>
        private string _ImageURL;
        [IgnoreDataMember]
        public string ImageURL
        {
            get
            {
                return _ImageURL;
            }
            set
            {
                SetProperty(ref _ImageURL, value, "ImageURL");
            }
        }

        private bool _IsConfirmed;
        [IgnoreDataMember]
        public bool IsConfirmed
        {
            get
            {
                return _IsConfirmed;
            }
            set
            {
                SetProperty(ref _IsConfirmed, value, "IsConfirmed");
            }
        }

        private bool _DisplayControls;
        [IgnoreDataMember]
        public bool DisplayControls
        {
            get
            {
                return _DisplayControls;
            }
            set
            {
                SetProperty(ref _DisplayControls, value, "DisplayControls");
            }
        }

        private bool _EnableControls;
        [IgnoreDataMember]
        public bool EnableControls
        {
            get
            {
                return _EnableControls;
            }
            set
            {
                SetProperty(ref _EnableControls, value, "EnableControls");
            }
        }

        /// <summary>
        /// A new AuctionItemBarcode is built from the current ItemID on each read, so it follows
        /// any later change to ItemID.
        /// </summary>
        public AuctionItemBarcode Barcode { get { return new AuctionItemBarcode(ItemID); } }

        /// <summary>
        /// Overrides the base display identifier with the barcode text derived from ItemID.
        /// </summary>
        public override string DisplayID { get { return Barcode.Value; } }

        private Product _Product;
        [DataMember]
        public Product Product
        {
            get { return _Product; }
            set 
            {
                // When SetProperty returns false, the back-link step is skipped; it is also
                // skipped for a null product.
                if (!SetProperty(ref _Product, value, "Product"))
                    return;
                if (_Product == null)
                    return;

                // Runs only when the product's Items has a value. The list is checked first by
                // reference and then by ItemID, so if it already holds another Item instance with
                // ItemID 7, assigning the product to a new Item 7 leaves the list at one entry.
                if (_Product.Items.HasValue && !_Product.Items.Value.Contains(this))
                {
                    if (_Product.Items.Value.FirstOrDefault(i => i.ItemID == ItemID) == null)
                        _Product.Items.Value.Add(this);
                }
            }
        }

		/// <summary>
		/// This is a plain auto-property, so unlike the fields above, assigning it does not go
		/// through SetProperty.
		/// </summary>
		[DataMember]
		public ItemStatus Status { get; set; }

		public Item()
			: base() { }
		public Item(Building originBuilding)
			: base(originBuilding) 
		{
            // This constructor sets no ItemID. Because the new list already contains this item,
            // the Product setter's Contains check finds it and adds nothing.
            Product = new Product() { Items = new List<Item>() { this } };
		}
		public Item(int itemID)
			: base()
		{
			// A zero ID throws ArgumentException before any state is set.
			if (itemID == 0)
			{
				throw new System.ArgumentException("Must be non-zero", "itemID");
			}
			ItemID = itemID;
            Product = new Product() { Items = new List<Item>() { this } };
		}
		public Item(int trackableID, int itemID)
			: base()
		{
			// trackableID is checked before itemID, so when both are zero the exception names
			// trackableID.
			if (trackableID == 0)
			{
				throw new System.ArgumentException("Must be non-zero", "trackableID");
			}
			if (itemID == 0)
			{
				throw new System.ArgumentException("Must be non-zero", "itemID");
			}
			TrackableID = trackableID;
			ItemID = itemID;
            Product = new Product() { Items = new List<Item>() { this } };
		}
	}
}
