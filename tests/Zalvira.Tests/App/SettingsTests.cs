/*
 * Checks that Settings writes its values through Xamarin.Essentials preferences, so a fresh
 * instance reads them back, that the S3 prefix is held only in memory, and that the Web API
 * addresses fall back to a default. A module initializer points the preferences file at a temp
 * path before any test runs, unless the environment already names one.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;
using Zalvira.App.Mobile;

namespace Zalvira.Tests.App
{
    public class SettingsTests
    {
        /// <summary>
        /// Keeps the tests' settings out of the machine's own preferences file.
        /// </summary>
        [ModuleInitializer]
        internal static void UseTemporaryPreferences()
        {
            // Left alone when already set, so a file chosen by the caller is used instead.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ZALVIRA_PREFERENCES")))
                Environment.SetEnvironmentVariable("ZALVIRA_PREFERENCES", Path.Combine(Path.GetTempPath(), $"zalvira-test-preferences-{Guid.NewGuid():N}.json"));
        }

        [Fact]
        public void WrittenSettings_AreReadBackByANewInstance_ExceptTheInMemoryS3Prefix()
        {
            var before = new Settings
            {
                AuctionServiceAddress = "127.0.0.1:5000",
                ManualEntryMode = true,
                AmazonS3Prefix = "http://127.0.0.1:5000/images/",
            };
            // Written on the live instance after the initializer, so the check below covers a
            // plain assignment as well.
            before.BluetoothScannerMode = true;

            var after = new Settings();

            Assert.Equal("127.0.0.1:5000", after.AuctionServiceAddress);
            Assert.True(after.BluetoothScannerMode);
            // ManualEntryMode was set true but reads back false, so it is not carried over to a
            // new instance.
            Assert.False(after.ManualEntryMode);
            // The prefix set above is lost; a new instance shows its default.
            Assert.Equal("https://images.example/", after.AmazonS3Prefix);

            after.AuctionServiceAddress = "";
            // An empty address is stored as empty and not replaced by a default.
            Assert.Equal(string.Empty, new Settings().AuctionServiceAddress);
        }

        [Fact]
        public void WebApiAddresses_FollowTheirPreference_DefaultingToProduction()
        {
            // Removing the key makes the getter fall back to the production default.
            Xamarin.Essentials.Preferences.Remove(nameof(Settings.WebAPIServiceUrl));
            Assert.Equal("https://webapi.example/2.61.0.5", new Settings().WebAPIServiceUrl);

            Xamarin.Essentials.Preferences.Set(nameof(Settings.WebAPIServiceUrl), "http://127.0.0.1:5000/api");
            Xamarin.Essentials.Preferences.Set(nameof(Settings.WebAPIServiceIdentityServerGetToken), "http://127.0.0.1:5000/connect/token");

            var settings = new Settings();
            Assert.Equal("http://127.0.0.1:5000/api", settings.WebAPIServiceUrl);
            Assert.Equal("http://127.0.0.1:5000/connect/token", settings.WebAPIServiceIdentityServerGetToken);
        }
    }
}
