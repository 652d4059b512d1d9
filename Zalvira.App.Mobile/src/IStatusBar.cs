namespace Zalvira.App.Mobile
{
	/// <summary>
	/// The device's status bar, hidden while a full-screen camera is shown (the phone supplies it).
	/// </summary>
	public interface IStatusBar
	{
		void Hide();
		void Show();
	}
}
