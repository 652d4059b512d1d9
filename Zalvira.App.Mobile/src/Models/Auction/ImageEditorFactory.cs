using Zalvira.UI.Auction.Models;

namespace Zalvira.App.Mobile.Models.Auction
{
	/// <summary>
	/// Edits product images with the SkiaSharp editor.
	/// </summary>
	public class ImageEditorFactory : IImageEditorFactory
	{
		public IImageEditor CreateInstance() => new ImageEditorExperimental();
	}
}
