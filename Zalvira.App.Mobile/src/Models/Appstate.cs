using Xamarin.Essentials;
using Zalvira.UI.Auction.Models.LocalPersistence;

namespace Zalvira.App.Mobile.Models
{
	/// <summary>
	/// Local state kept in Preferences under the state's own key names; null removes a key.
	/// </summary>
	public class Appstate : AppstateBase
	{
		protected override string GetKeyValueString(string key)
		{
			return Preferences.Get(key, null);
		}

		protected override void SetKeyValueString(string key, string value)
		{
			if (value == null)
				Preferences.Remove(key);
			else
				Preferences.Set(key, value);
		}
	}
}
