/*
 * Two severity levels; Error is 0, the default value of the enum.
 */
namespace Zalvira.WCF.Auction.Biz
{
    public enum Severity
    {
        Error, Warning
    }
}
