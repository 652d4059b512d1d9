/*
 * Lets the user edit the markup text of packing-slip templates fetched from the auction service
 * and save them back. LoadAsync fetches the templates and selects the first. XamlTemplate reads
 * and writes the selected template's text in place, so edits live in the Templates objects until
 * SaveCommand sends every template and reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common.Auction;

namespace Zalvira.UI.Auction.ViewModels
{
    public partial class PackingSlipTemplateEditorViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        private string companyName;

        private IReadOnlyList<AuctionTemplate> _Templates;

        public IReadOnlyList<AuctionTemplate> Templates
        {
            get
            {
                // An empty list stands in until LoadAsync runs, so bindings never see null. The
                // private setter raises no change, which is why LoadAsync notifies by hand.
                if (_Templates == null)
                {
                    _Templates = new List<AuctionTemplate>();
                }
                return _Templates;
            }
            private set
            {
                _Templates = value;
            }
        }

        private AuctionTemplate _SelectedTemplate;

        public AuctionTemplate SelectedTemplate
        {
            get { return _SelectedTemplate; }
            set
            {
                SetProperty(ref _SelectedTemplate, value);
                // XamlTemplate is derived from the selection, so its bindings must refresh
                // whenever the selection changes.
                NotifyPropertyChanged(nameof(XamlTemplate));
            }
        }

        public string XamlTemplate
        {
            get { return _SelectedTemplate?.Template ?? string.Empty; }
            set
            {
                // With nothing selected the edit is dropped, and the getter keeps returning an
                // empty string.
                if (_SelectedTemplate != null)
                {
                    _SelectedTemplate.Template = value;
                }
            }
        }

        private string _PreviewError;

        public string PreviewError
        {
            get { return _PreviewError; }
            set { SetProperty(ref _PreviewError, value); }
        }

        private string _SaveNotification;

        public string SaveNotification
        {
            get { return _SaveNotification; }
            set { SetProperty(ref _SaveNotification, value); }
        }

        public AsyncCommand SaveCommand { get; }

        public AsyncCommand TestPrintCommand { get; }

        public PackingSlipTemplateEditorViewModel(IAuctionServiceClient auctionServiceClient)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));

            SaveCommand = new AsyncCommand(SaveCommandExecuteAsync);
            TestPrintCommand = new AsyncCommand(TestPrintCommandExecuteAsync, () => { return false; });
        }

        private async Task SaveCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                // Cleared first so a stale "Templates Saved." does not remain if an update below
                // throws.
                SaveNotification = "";
                // Updates go one at a time in list order; a failure stops the loop, leaving
                // earlier templates saved and later ones not.
                foreach (AuctionTemplate template in this.Templates)
                {
                    await this.auctionServiceClient.UpdateTemplateAsync(template);
                }

                // Reloading replaces the list with the service's copies and moves the selection
                // back to the first template.
                await LoadAsync();

                SaveNotification = "Templates Saved.";
            }
        }

        public async Task LoadAsync()
        {
            Templates = await this.auctionServiceClient.GetTemplatesAsync(TemplateTypes.PackingSlip);
            NotifyPropertyChanged(nameof(Templates));
            SelectedTemplate = Templates.FirstOrDefault();
        }

        private Task TestPrintCommandExecuteAsync()
        {
            return Task.CompletedTask;
        }
    }
}
