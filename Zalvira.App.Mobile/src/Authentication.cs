/*
 * Keeps a single set of login credentials in the platform account store under a fixed service key,
 * passes them to both service clients, and checks them against the auction service.
 * TryNewLoginAsync replaces whatever was stored, saves the new account, tries to log in and then
 * raises CredentialsChanged. LoginAsync reuses the stored credentials instead.
 * ClearStoredCredentialsAsync deletes them and blanks both clients. TryLogin turns each outcome
 * into an AuthenticateResult.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata;
using Xamarin.Auth;

namespace Zalvira.App.Mobile
{
	public class Authentication : IAuthentication
	{
		private readonly AuctionServiceClient auctionServiceClient;
		private readonly MetadataServiceClient metadataServiceClient;
		private readonly IPresentationService presentationService;

		private const string ServiceName = "Belrifen.Mobile.App";

		public Authentication(AuctionServiceClient auctionServiceClient, MetadataServiceClient metadataServiceClient, IPresentationService presentationService)
		{
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			this.metadataServiceClient = metadataServiceClient ?? throw new ArgumentNullException(nameof(metadataServiceClient));
			this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
		}

		#region Instance

		public async Task<AuthenticateResult> TryNewLoginAsync(string client, string username, string password)
		{
			if (string.IsNullOrWhiteSpace(client) || string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password)) {
				return AuthenticateResult.InvalidCredentials;
			}
			AccountStore accountStore = AccountStore.Create();
			// Every existing account for the service is deleted first, so at most one remains and
			// GetStoredCredentialsAsync's FirstOrDefault returns the one saved here.
			var existingAccounts = await accountStore.FindAccountsForServiceAsync(ServiceName);
			foreach (var account in existingAccounts) {
				await accountStore.DeleteAsync(account, ServiceName);
			}
			Account newAccount = new Account(username);
			newAccount.Properties.Add("Client", client);
			newAccount.Properties.Add("Password", password);
			// Saved before the login attempt, so the credentials stay stored even when TryLogin
			// returns a failure.
			await accountStore.SaveAsync(newAccount, ServiceName);
			AuthenticateResult result = await TryLogin(client, username, password);
			// Raised whatever the login result was, carrying the values just entered.
			CredentialsChanged?.Invoke(this, new Neatoken(username) { ClientUserName = client, UnsecurePassword = password });
			return result;
		}

		public async Task<AuthenticateResult> LoginAsync()
		{
			Neatoken credentials = await GetStoredCredentialsAsync();
			if (credentials == null) {
				return AuthenticateResult.NoCredentials;
			}
			return await TryLogin(credentials.ClientUserName, credentials.UserName, credentials.UnsecurePassword);
		}

		public event EventHandler<Neatoken> CredentialsChanged;

		#endregion

		#region Statics

		public static async Task<Neatoken> GetStoredCredentialsAsync()
		{
			// Only the first account found is read, and its Client and Password properties are
			// expected to be present as TryNewLoginAsync writes them.
			var account = (await AccountStore.Create().FindAccountsForServiceAsync(ServiceName)).FirstOrDefault();
			if (account == null) return null;
			return new Neatoken(account.Username, account.Properties["Client"], account.Properties["Password"]);
		}

		public async Task ClearStoredCredentialsAsync()
		{
			AccountStore accountStore = AccountStore.Create();
			var existingAccounts = await accountStore.FindAccountsForServiceAsync(ServiceName);
			foreach (var account in existingAccounts) {
				await accountStore.DeleteAsync(account, ServiceName);
			}
			// A null argument tells subscribers that no credentials remain.
			CredentialsChanged?.Invoke(this, null);
			auctionServiceClient.SetCredentials(null, null, null);
			metadataServiceClient.SetCredentials(null, null, null);
		}

		#endregion

		private async Task<AuthenticateResult> TryLogin(string client, string username, string password)
		{
			// Both clients receive the credentials before authentication, so they are set even
			// when the check below fails.
			auctionServiceClient.SetCredentials(username, client, password);
			metadataServiceClient.SetCredentials(username, client, password);
			// The App Center user id comes from the store rather than the arguments; after
			// TryNewLoginAsync these are the same values.
			var cred = await GetStoredCredentialsAsync();
			if (cred != null) {
				AppCenter.SetUserId(cred.ClientUserName + "/" + cred.UserName);
			}
			try
			{
				// A false result means the credentials were rejected, while a thrown exception is
				// logged, shown to the user and reported as OtherError.
				if (!await auctionServiceClient.TryAuthenticateAsync()) {
					return AuthenticateResult.InvalidCredentials;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				await presentationService.ShowAlertAsync(ex);
				return AuthenticateResult.OtherError;
			}
			// Reads the module list from the client's token, which is available only after
			// authentication has succeeded.
			var appModulesInstalled = auctionServiceClient.Neatoken.Info.AppModulesInstalled;
			// Either the Auctions or the KodePage module is enough for a successful login.
			if (!appModulesInstalled.Contains(AppModuleType.Auctions) && !appModulesInstalled.Contains(AppModuleType.KodePage)) {
				return AuthenticateResult.AuctionsNotEnabled;
			}
			return AuthenticateResult.Success;
		}
	}
}
