namespace Zalvira.App.Mobile.Models
{
	/// <summary>
	/// A language offered on the login page: its display name and culture code (CI), e.g. "es".
	/// </summary>
	public class Language
	{
		public string Name { get; set; }
		public string CI { get; set; }
	}
}
