/*
 * Lists the outcomes a login attempt can report to the app.
 */
namespace Zalvira.App.Mobile
{
	public enum AuthenticateResult
	{
		Success,
		NoCredentials,
		InvalidCredentials,
		NetworkError,
		AuctionsNotEnabled,
		OtherError
	}
}
