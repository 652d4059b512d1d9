/*
 * Creates IImageEditor instances, which are IDisposable, so whoever holds one should dispose it.
 */
namespace Zalvira.UI.Auction.Models
{
    public interface IImageEditorFactory
    {
        IImageEditor CreateInstance();
    }
}
