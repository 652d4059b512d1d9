/*
 * Holds the printer given to its constructor and reads the image base URL from application
 * settings.
 */
using System.Collections.Generic;
using Zalvira.Biz.Core;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Warehouse.Biz;
using MivoTec.Common.Auction;
using SkiaSharp;
using Xamarin.Forms;
using File = System.IO.File;

namespace Zalvira.UI.Auction.Models
{
	public class PrintPackingSlipsModel
	{
	    private readonly IXamlPrinter xamlPrinter;

	    public PrintPackingSlipsModel(IXamlPrinter xamlPrinter)
	    {
	        this.xamlPrinter = xamlPrinter;
	    }

	    private string ImageBaseUrl
	    {
	        get
	        {
	            // The value is read from AppSettings on every access. A missing key and an empty
	            // value both end in the KeyNotFoundException below.
	            var baseUrl = System.Configuration.ConfigurationManager.AppSettings["ImageBaseUrl"];
	            if (string.IsNullOrEmpty(baseUrl)) throw new KeyNotFoundException("No settings key 'ImageBaseUrl'");
	            return baseUrl;
	        }
	    }
    }
}
