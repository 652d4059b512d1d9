/*
 * Pairs a required, fixed container type with an editable local printer name, whose changes are
 * announced through SetProperty so bound views can update.
 */
using Zalvira.WCF.Auction.Biz;
using Zalvira.UI.ViewModels;
using System;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
	public class ContainerTypePrinterViewModel : ViewModel
	{
		public ContainerTypePrinterViewModel(ContainerType containerType, string localPrinterName)
		{
			ContainerType = containerType ?? throw new ArgumentNullException(nameof(containerType));
			// A null or empty printer name is accepted.
			LocalPrinterName = localPrinterName;
		}

		public ContainerType ContainerType { get; }

		private string _LocalPrinterName;
		public string LocalPrinterName
		{
			get => _LocalPrinterName;
			set => SetProperty(ref _LocalPrinterName, value);
		}

    }
}
