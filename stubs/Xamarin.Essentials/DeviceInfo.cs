// Stands in for Xamarin.Essentials DeviceInfo and VersionTracking (the phone's OS and the installed
// app's version): the OS is this machine's, the app's version is the starting program's
// (AssemblyInformationalVersion, else its assembly version), as the app head's manifest gives it on
// the phone.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static Version Version => Environment.OSVersion.Version;
    }

    public static class VersionTracking
    {
        public static string CurrentVersion
        {
            get
            {
                var app = Assembly.GetEntryAssembly();
                var version = app?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                    ?? app?.GetName().Version?.ToString() ?? "0.0.0.0";
                return version.Split('+')[0];
            }
        }
    }
}
