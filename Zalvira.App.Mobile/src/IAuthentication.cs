using System;
using System.Threading.Tasks;
using Zalvira.WCF.Core;

namespace Zalvira.App.Mobile
{
	public interface IAuthentication
	{
		Task<AuthenticateResult> TryNewLoginAsync(string client, string username, string password);
		Task<AuthenticateResult> LoginAsync();
		Task ClearStoredCredentialsAsync();
		/// <summary>
		/// Raised with the new credentials, or null when they were removed.
		/// </summary>
		event EventHandler<Neatoken> CredentialsChanged;
	}
}
