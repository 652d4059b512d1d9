/*
 * A WCF client for the shipping contract: each service call is forwarded to the channel, and any
 * exception comes back as an error Result tagged with the calling method's name instead of being
 * thrown. The proxy also caches a token. SetCredentials stores the login values and clears the
 * cached token. CheckAuthenticateAsync then reuses that token while it is authenticated and
 * unexpired, or logs in again. Both Authenticate overloads overwrite the cached token, and, unlike
 * the other calls, they let channel exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Zalvira.WCF.Core;
using Zalvira.WCF.Contracts;
using Zalvira.WCF.Shipping.Biz;

namespace Zalvira.WCF.Proxy
{
    public class ShippingProxy : ClientBase<IShippingContract>, IShippingContract
	{
		/// <summary>
		/// The cached token, read only by authenticated(); it is cleared by SetCredentials and
		/// replaced by either Authenticate overload.
		/// </summary>
		Neatoken neatoken;
		string username;
		/// <summary>
		/// Unlike username and password, this is never checked for null before being sent to the
		/// service.
		/// </summary>
		string clientUsername;
		string password;

		public static ShippingProxy Create()
		{
			return new ShippingProxy();
		}

		public static ShippingProxy Create(string url)
		{
			if (url.EndsWith("/"))
			{
				url = url.Substring(0, url.Length - 1);
			}

			if (!url.EndsWith("ShippingService.svc"))
			{
				url = string.Format("{0}/ShippingService.svc", url);
			}

			return new ShippingProxy(url);
		}

		/// <summary>
		/// Uses ClientBase's parameterless constructor, so the binding and address come from the
		/// endpoint in the application configuration.
		/// </summary>
		public ShippingProxy()
        {
        }

        /// <summary>
        /// Lets callers supply any binding and address, bypassing the https detection of the
        /// url-based constructor.
        /// </summary>
        public ShippingProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress address) : base(binding, address)
        {
        }

		/// <summary>
		/// A basic (SOAP 1.1) HTTP binding to url; https urls use transport security.
		/// </summary>
		private ShippingProxy(string url) : base(new BasicHttpBinding(url.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None), new EndpointAddress(url))
        {
        }

		/// <summary>
		/// The fields are only stored here; no service call is made until CheckAuthenticateAsync or
		/// Authenticate runs.
		/// </summary>
		public void SetCredentials(string username, string clientUsername, string password)
		{
			this.username = username;
			this.clientUsername = clientUsername;
			this.password = password;
			// Dropping the token forces the next CheckAuthenticateAsync to log in with the new
			// credentials instead of reusing a session from the old ones.
			this.neatoken = null;
		}

		/// <summary>
		/// Throws if username or password is missing or if login fails; otherwise returns a token
		/// that passes authenticated(), contacting the service only when the cached one does not.
		/// </summary>
		public async Task<Neatoken> CheckAuthenticateAsync()
		{
			if (this.username == null)
			{
				throw new Exception("Username is not set");
			}

			if (this.password == null)
			{
				throw new Exception("Password is not set");
			}

			if (!authenticated())
			{
				// Runs the blocking channel call on the thread pool so the caller can await it.
				// Authenticate already stores the token, so this assignment sets the same value
				// again.
				this.neatoken = await Task<Neatoken>.Run(() =>
				{
					return this.Authenticate(this.username, this.clientUsername, this.password);
				});

				// The service can return null or a token that is unauthenticated or already
				// expired; both cases end here.
				if (!authenticated())
				{
					throw new Exception("Could not authenticate");
				}
			}

			return this.neatoken;
		}
		
        /// <summary>
        /// Reports reachability as a Result, so a transport failure becomes an error value rather
        /// than an exception.
        /// </summary>
        public Result<bool> IsWCFServiceAvailable()
		{
			try
			{
				return this.Channel.IsWCFServiceAvailable();
			}
			catch (Exception ex)
			{
				return Result<bool>.Error(ex, nameof(IsWCFServiceAvailable));
			}
		}

		/// <summary>
		/// The token is cached before the service answers, so it stays cached even when the call
		/// returns false or throws.
		/// </summary>
		public bool Authenticate(Neatoken token, params NeatokenOptions[] options)
		{
			this.neatoken = token;
            return this.Channel.Authenticate(token, options);
		}

        /// <summary>
        /// Channel exceptions are not caught here; through CheckAuthenticateAsync they surface at
        /// its await.
        /// </summary>
        public Neatoken Authenticate(string username, string clientUsername, string password, params NeatokenOptions[] options)
		{
            this.neatoken = this.Channel.Authenticate(username, clientUsername, password, options);

			return this.neatoken;
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Each credential getter and updater from here on passes its arguments unchanged and
		/// differs only in the carrier type returned.
		/// </summary>
		public Result<EndiciaCredentials> GetEndiciaCredentials(Neatoken token, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.GetEndiciaCredentials(token, softwareType);
			}
			catch (Exception ex)
			{
				return Result<EndiciaCredentials>.Error(ex, nameof(GetEndiciaCredentials));
			}
		}

		public Result<FedExCredentials> GetFedExCredentials(Neatoken token, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.GetFedExCredentials(token, softwareType);
			}
			catch (Exception ex)
			{
				return Result<FedExCredentials>.Error(ex, nameof(GetFedExCredentials));
			}
		}

		public Result<UpsCredentials> GetUpsCredentials(Neatoken token, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.GetUpsCredentials(token, softwareType);
			}
			catch (Exception ex)
			{
				return Result<UpsCredentials>.Error(ex, nameof(GetUpsCredentials));
			}
		}

		public Result<EndiciaCredentials> UpdateEndiciaCredentials(Neatoken token, EndiciaCredentials credsToUpdate, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.UpdateEndiciaCredentials(token, credsToUpdate, softwareType);
			}
			catch (Exception ex)
			{
				return Result<EndiciaCredentials>.Error(ex, nameof(UpdateEndiciaCredentials));
			}
		}

		public Result<FedExCredentials> UpdateFedExCredentials(Neatoken token, FedExCredentials credsToUpdate, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.UpdateFedExCredentials(token, credsToUpdate, softwareType);
			}
			catch (Exception ex)
			{
				return Result<FedExCredentials>.Error(ex, nameof(UpdateFedExCredentials));
			}
		}

		public Result<UpsCredentials> UpdateUpsCredentials(Neatoken token, UpsCredentials credsToUpdate, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.UpdateUpsCredentials(token, credsToUpdate, softwareType);
			}
			catch (Exception ex)
			{
				return Result<UpsCredentials>.Error(ex, nameof(UpdateUpsCredentials));
			}
		}

		public Result<MailInnovationsCredentials> GetMailInnovationCredentials(Neatoken token, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.GetMailInnovationCredentials(token, softwareType);
			}
			catch (Exception ex)
			{
				return Result<MailInnovationsCredentials>.Error(ex, nameof(GetMailInnovationCredentials));
			}
		}

		public Result<MailInnovationsCredentials> UpdateMailInnovationCredentials(Neatoken token, MailInnovationsCredentials credsToUpdate, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.UpdateMailInnovationCredentials(token, credsToUpdate, softwareType);
			}
			catch (Exception ex)
			{
				return Result<MailInnovationsCredentials>.Error(ex, nameof(UpdateMailInnovationCredentials));
			}
		}

		/// <summary>
		/// Returns a list rather than one record for the given carrier; its length is decided by
		/// the service.
		/// </summary>
		public Result<List<EndOfDay>> GetLastEndOfDay(Neatoken token, CarrierType carrier)
		{
			try
			{
				return this.Channel.GetLastEndOfDay(token, carrier);
			}
			catch (Exception ex)
			{
				return Result<List<EndOfDay>>.Error(ex, nameof(GetLastEndOfDay));
			}
		}

		public Result<EndOfDay> AddEndOfDay(Neatoken token, EndOfDay eod)
		{
			try
			{
				return this.Channel.AddEndOfDay(token, eod);
			}
			catch (Exception ex)
			{
				return Result<EndOfDay>.Error(ex, nameof(AddEndOfDay));
			}
		}

		/// <summary>
		/// Unlike the other credential calls, this one takes no SoftwareType.
		/// </summary>
		public Result<List<AmazonCredentials>> GetAmazonCredentials(Neatoken token)
		{
			try
			{
				return this.Channel.GetAmazonCredentials(token);
			}
			catch (Exception ex)
			{
				return Result<List<AmazonCredentials>>.Error(ex, nameof(GetAmazonCredentials));
			}
		}

        public Result<ShippingAccountSettings> UpdateShippingAccountSettings(Neatoken token, ShippingAccountSettings settingsToUpdate)
		{
			try
			{
				return this.Channel.UpdateShippingAccountSettings(token, settingsToUpdate);
			}
			catch (Exception ex)
			{
				return Result<ShippingAccountSettings>.Error(ex, nameof(UpdateShippingAccountSettings));
			}
		}

		public Result<ShippingAccountSettings> GetShippingAccountSettings(Neatoken token)
		{
			try
			{
				return this.Channel.GetShippingAccountSettings(token);
			}
			catch (Exception ex)
			{
				return Result<ShippingAccountSettings>.Error(ex, nameof(GetShippingAccountSettings));
			}
		}

		public Result<bool> InsertShippingScanLog(Neatoken token, ShippingScanLog log)
		{
			try
			{
				return this.Channel.InsertShippingScanLog(token, log);
			}
			catch (Exception ex)
			{
				return Result<bool>.Error(ex, nameof(InsertShippingScanLog));
			}
		}

		public Result<PitneyBowesCredentials> UpdatePitneyBowesCredentials(Neatoken token, PitneyBowesCredentials credsToUpdate, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.UpdatePitneyBowesCredentials(token, credsToUpdate, softwareType);
			}
			catch (Exception ex)
			{
				return Result<PitneyBowesCredentials>.Error(ex, nameof(UpdatePitneyBowesCredentials));
			}
		}

		public Result<PitneyBowesCredentials> GetPitneyBowesCredentials(Neatoken token, SoftwareType softwareType)
		{
			try
			{
				return this.Channel.GetPitneyBowesCredentials(token, softwareType);
			}
			catch (Exception ex)
			{
				return Result<PitneyBowesCredentials>.Error(ex, nameof(GetPitneyBowesCredentials));
			}
		}


		/// <summary>
		/// True only for a non-null token that the service marked as authenticated and that has not
		/// expired. The null check comes first so a missing token never reaches the property reads.
		/// </summary>
		bool authenticated()
		{
			return this.neatoken != null && this.neatoken.HasBeenAuthenticated && !this.neatoken.HasExpired;
		}
	}
}
