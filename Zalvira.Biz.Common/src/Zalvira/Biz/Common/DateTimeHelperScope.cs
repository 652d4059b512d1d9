/*
 * Sets a UtcNow override for the current thread and restores the previous one on Dispose, so
 * nested scopes unwind correctly when disposed innermost first on the same thread.
 */
using System;

namespace Zalvira.Biz.Common
{
    public class DateTimeHelperScope : IDisposable
    {
        private readonly DateTime? _utcNowOverride;

        private DateTimeHelperScope(DateTime utcNowOverride)
        {
            _utcNowOverride = DateTimeHelper.UtcNowOverride;
            DateTimeHelper.OverrideUtcNowOnCurrentThread(utcNowOverride);
        }

        public static DateTimeHelperScope CreateUtcNowOverride(DateTime utcNow)
        {
            return new DateTimeHelperScope(utcNow);
        }

        public void Dispose()
        {
            DateTimeHelper.OverrideUtcNowOnCurrentThread(_utcNowOverride);
        }
    }
}
