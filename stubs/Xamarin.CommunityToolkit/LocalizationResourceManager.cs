// Stands in for the Xamarin Community Toolkit's LocalizationResourceManager (and XCT.Init): looks up
// texts in the app's ResourceManager for the current culture, and tells bindings when the culture
// changes.
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Xamarin.CommunityToolkit.Helpers
{
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        ResourceManager resourceManager;
        CultureInfo currentCulture = CultureInfo.CurrentUICulture;

        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;

        public void Init(ResourceManager resource) => resourceManager = resource;

        public string GetValue(string text) => resourceManager.GetString(text, CurrentCulture);

        public string this[string text] => GetValue(text);

        /// <summary>
        /// Also the UI culture of the app, so texts read in code follow the chosen language; every
        /// binding to this manager is refreshed.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
            {
                currentCulture = value;
                CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }
    }

    public static class XCT
    {
        public static void Init() { }
    }
}
