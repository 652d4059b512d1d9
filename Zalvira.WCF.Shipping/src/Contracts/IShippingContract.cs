namespace Zalvira.WCF.Contracts
{
    using Zalvira.WCF.Core;
    using Zalvira.WCF.Shipping.Biz;
    using System.Collections.Generic;
    using System.ServiceModel;

    [ServiceContract(Name = "IShippingContract")]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypesProvider))]
    public interface IShippingContract
    {
        /// <summary>
        /// Gets whether the service can be used.
        /// </summary>
        [OperationContract(Name = "IsWCFServiceAvailable")]
        Result<bool> IsWCFServiceAvailable();

        /// <summary>
        /// Dispose of the service host and close all connections.
        /// </summary>
        [OperationContract(Name = "Dispose")]
        void Dispose();

        /// <summary>
        /// Authenticate a Neatoken
        /// </summary>
        /// <param name="token">The Neatoken to be authenticated</param>
        /// <param name="options">Any options to be used by the Neatoken</param>
        /// <returns>Whether the Neatoken was authenticated</returns>
        [OperationContract(Name = "AuthenticateToken")]
        bool Authenticate(Neatoken token, params NeatokenOptions[] options);

        /// <summary>
        /// Authenticate a user and get a Neatoken
        /// </summary>
        /// <param name="username">Service user name</param>
        /// <param name="clientUsername">UserName</param>
        /// <param name="password">UserPassword</param>
        /// <param name="options">Any options to be used by the Neatoken</param>
        /// <returns>Authenticated Neatoken</returns>
        [OperationContract(Name = "Authenticate")]
        Neatoken Authenticate(string username, string clientUsername, string password, params NeatokenOptions[] options);

        /// <summary>
        /// Get the FedEx Credentials for the db.  Update them there.
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "GetFedExCredentials")]
        Result<FedExCredentials> GetFedExCredentials(Neatoken token, SoftwareType softwareType);

        /// <summary>
        /// Update the FedEx Credentials
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <param name="credsToUpdate">credentials to be updated</param>
        /// <param name="softwareType">NIM or Auction</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "UpdateFedExCredentials")]
        Result<FedExCredentials> UpdateFedExCredentials(Neatoken token, FedExCredentials credsToUpdate, SoftwareType softwareType);

        /// <summary>
        /// Get the Endicia Credentials for the db.  Update them there.
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "GetEndiciaCredentials")]
        Result<EndiciaCredentials> GetEndiciaCredentials(Neatoken token, SoftwareType softwareType);

        /// <summary>
        /// Update the Endicia Credentials
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <param name="credsToUpdate">credentials to be updated</param>
        /// <param name="softwareType">NIM or Auction</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "UpdateEndiciaCredentials")]
        Result<EndiciaCredentials> UpdateEndiciaCredentials(Neatoken token, EndiciaCredentials credsToUpdate, SoftwareType softwareType);

        /// <summary>
        /// Get the UPS Credentials for the db.  Update them there.
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "GetUpsCredentials")]
        Result<UpsCredentials> GetUpsCredentials(Neatoken token, SoftwareType softwareType);

        /// <summary>
        /// Update the UPS Credentials
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <param name="credsToUpdate">credentials to be updated</param>
        /// <param name="softwareType">NIM or Auction</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "UpdateUpsCredentials")]
        Result<UpsCredentials> UpdateUpsCredentials(Neatoken token, UpsCredentials credsToUpdate, SoftwareType softwareType);

        /// <summary>
        /// Insert a new endOfDay.
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <param name="eod">Data so insert</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "AddEndOfDay")]
        Result<EndOfDay> AddEndOfDay(Neatoken token, EndOfDay eod);

        /// <summary>
        /// Get the last End of Day Records for a given carrier
        /// </summary>
        /// <param name="token">Authentication Tokens</param>
        /// <param name="carrier">FedEx | UPS | Endicia | MailInnovations | PitneyBowes</param>
        /// <returns>List of EndOfDay Objects</returns>
        [OperationContract(Name = "GetLastEndOfDay")]
        Result<List<EndOfDay>> GetLastEndOfDay(Neatoken token, CarrierType carrier);

        /// <summary>
        /// Get the Amazon credentials for the db.  Update them there.
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "GetAmazonCredentials")]
        Result<List<AmazonCredentials>> GetAmazonCredentials(Neatoken token);

        /// <summary>
        /// Get the MailInnovation Credentials for the db.  Update them there.
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "GetMailInnovationCredentials")]
        Result<MailInnovationsCredentials> GetMailInnovationCredentials(Neatoken token, SoftwareType softwareType);

        /// <summary>
        /// Update the MailInnovation Credentials
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <param name="credsToUpdate">credentials to be updated</param>
        /// <param name="softwareType">NIM or Auction</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "UpdateMailInnovationCredentials")]
        Result<MailInnovationsCredentials> UpdateMailInnovationCredentials(Neatoken token, MailInnovationsCredentials credsToUpdate, SoftwareType softwareType);

        /// <summary>
        /// Get the Shipping Account Settings for the db.  Update them there.
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "GetShippingAccountSettings")]
        Result<ShippingAccountSettings> GetShippingAccountSettings(Neatoken token);

        /// <summary>
        /// Update the Shipping Account Settings
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <param name="settingsToUpdate">settings to be updated</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "UpdateShippingAccountSettings")]
        Result<ShippingAccountSettings> UpdateShippingAccountSettings(Neatoken token, ShippingAccountSettings settingsToUpdate);

        /// <summary>
        /// Insert new Shipping Scan Log into database
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <param name="log">log that should be inserted</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "InsertShippingScanLog")]
        Result<bool> InsertShippingScanLog(Neatoken token, ShippingScanLog log);

        /// <summary>
        /// Update the PitneyBowes Credentials
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <param name="credsToUpdate">credentials to be updated</param>
        /// <param name="softwareType">NIM or Auction</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "UpdatePitneyBowesCredentials")]
        Result<PitneyBowesCredentials> UpdatePitneyBowesCredentials(Neatoken token, PitneyBowesCredentials credsToUpdate, SoftwareType softwareType);

        /// <summary>
        /// Get the PitneyBowes Credentials for the db.  Update them there.
        /// </summary>
        /// <param name="token">Neatoken</param>
        /// <returns>A successful or failed Result</returns>
        [OperationContract(Name = "GetPitneyBowesCredentials")]
        Result<PitneyBowesCredentials> GetPitneyBowesCredentials(Neatoken token, SoftwareType softwareType);
    }
}
