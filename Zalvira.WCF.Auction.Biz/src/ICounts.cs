/*
 * Generic contract: given a filter mode of any type, return its count.
 */
namespace Zalvira.WCF.Auction.Biz
{
    public interface ICounts<TFilterModeType>
    {
        int GetCount(TFilterModeType filterMode);
    }
}
