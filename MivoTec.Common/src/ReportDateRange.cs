/*
 * Preset report date ranges, implicitly numbered 0 (Today) through 10 (All) in declaration order.
 */
namespace MivoTec.Common
{
    public enum ReportDateRange
    {
        Today,
        Yesterday,
        MonthToDate,
        ThisMonth,
        LastMonth,
        ThisQuarter,
        LastQuarter,
        ThisYear,
        ThisYearToDate,
        LastYear,
        All
    }
}
