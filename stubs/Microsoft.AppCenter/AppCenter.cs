// Stands in for App Center (the crash and telemetry service): what would be sent is written to
// standard error instead.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void SetUserId(string userId) => Console.Error.WriteLine($"[appcenter] user {userId}");
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Console.Error.WriteLine($"[crashes] {string.Join(", ", properties?.Select(p => $"{p.Key}={p.Value}") ?? Enumerable.Empty<string>())} {exception}");
    }
}
