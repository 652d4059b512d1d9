using System;
using System.Collections.Generic;
using MivoTec.Common.Auction;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.App.Mobile.ViewModels.Auction.Products
{
	/// <summary>
	/// A marketplace's HTML template choice on the phone. Edit turns the chosen template into an
	/// editable custom template; preview opens the generated HTML in the browser.
	/// </summary>
	public class ProductHtmlTemplateViewModel : ProductHtmlTemplateViewModelAbstract
	{
		private readonly IPresentation presentation;
		private readonly Func<string, string> generateHtml;

		public ProductHtmlTemplateViewModel(AuctionTypes marketplace, IEnumerable<HtmlTemplate> htmlTemplates, Func<string, string> generateHtml, IPresentation presentation)
			: base(marketplace, htmlTemplates)
		{
			this.generateHtml = generateHtml ?? throw new ArgumentNullException(nameof(generateHtml));
			this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
		}

		protected override void EditCommandExecute()
		{
			var template = SelectedHtmlTemplateViewModel?.HtmlTemplate.Template;
			if (template == null)
				return;

			// Selection and custom template are exclusive, so the selection is cleared first.
			SelectedHtmlTemplateViewModel = null;
			CustomTemplate = generateHtml(template);
		}

		protected override void PreviewCommandExecute()
		{
			var template = SelectedHtmlTemplateViewModel?.HtmlTemplate.Template ?? CustomTemplate;
			if (template == null)
				return;

			presentation.ShowBrowser(new Uri("data:text/html;charset=utf-8," + Uri.EscapeDataString(generateHtml(template))));
		}
	}
}
