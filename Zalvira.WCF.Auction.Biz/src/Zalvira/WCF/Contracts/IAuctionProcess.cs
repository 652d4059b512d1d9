/*
 * Declares the WCF service contract for auction work: an availability check, listing processing,
 * running auction processes and updating orders, each keyed by a client user name with an optional
 * marketplace filter.
 */
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using MivoTec.Common;
using System.Collections.Generic;
using System.ServiceModel;

namespace Zalvira.WCF.Contracts
{
	[ServiceContract(Name = "IAuctionProcess")]
	[ServiceKnownType("GetKnownTypes", typeof(Zalvira.WCF.Auction.KnownTypesProvider))]
	public interface IAuctionProcess
	{
		[OperationContract(Name = "IsWCFServiceAvailable")]
		Result<bool> IsWCFServiceAvailable();

		[OperationContract(Name = "ProcessListings")]
		List<ResponseMessage> ProcessListings(string clientUserName, MarketplaceTypes? marketplaceType = null);

		[OperationContract(Name = "RunAuctionProcesses")]
		Result<List<ResponseMessage>> RunAuctionProcesses(string clientUserName, MarketplaceTypes? marketplaceType = null, List<Order> orders = null);

		[OperationContract(Name = "UpdateOrders")]
		Result<List<ResponseMessage>> UpdateOrders(string clientUserName, MarketplaceTypes? marketplaceType = null);
	}
}
