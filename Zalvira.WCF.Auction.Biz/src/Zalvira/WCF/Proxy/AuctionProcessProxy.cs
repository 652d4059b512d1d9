/*
 * Client proxy for the IAuctionProcess service contract, built on WCF's ClientBase so each call
 * goes through its channel. The Create factories either rely on endpoint configuration or derive a
 * basic HTTP endpoint from a base URL, pointing it at AuctionProcess.svc. Every call except
 * ProcessListings turns channel exceptions into error results instead of throwing.
 */
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Contracts;
using Zalvira.WCF.Core;
using MivoTec.Common;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Zalvira.WCF.Proxy
{
    public class AuctionProcessProxy :
        ClientBase<IAuctionProcess>,
        IAuctionProcess
    {
        /// <summary>
        /// The parameterless ClientBase constructor takes its binding and address from the
        /// application's client endpoint configuration.
        /// </summary>
        public static AuctionProcessProxy Create() => new AuctionProcessProxy();
        public static AuctionProcessProxy Create(string url)
        {
            if (url.EndsWith("/")) { url = url.Substring(0, url.Length - 1); }
            if (!url.EndsWith("AuctionProcess.svc")) { url = $"{url}/AuctionProcess.svc"; }

            return new AuctionProcessProxy(url);
        }
        private AuctionProcessProxy() { }
        private AuctionProcessProxy(System.ServiceModel.Channels.Binding binding, EndpointAddress address) : base(binding, address) { }
        /// <summary>
        /// Basic HTTP binding to url, with transport security when url is https.
        /// </summary>
        private AuctionProcessProxy(string url) : base(new BasicHttpBinding(url.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None), new EndpointAddress(url)) { }

        public Result<bool> IsWCFServiceAvailable()
        {
            // Any failure becomes an error result tagged with the method name.
            try { return Channel.IsWCFServiceAvailable(); }
            catch (Exception ex) { return Result<bool>.Error(ex, nameof(IsWCFServiceAvailable)); }
        }

        /// <summary>
        /// Unlike the other calls, faults from the channel are not caught here and reach the caller
        /// as exceptions.
        /// </summary>
        public List<ResponseMessage> ProcessListings(string clientUserName, MarketplaceTypes? marketplaceType = null) =>
            Channel.ProcessListings(clientUserName, marketplaceType);
        /// <summary>
        /// The orders list is passed to the service as given, including null.
        /// </summary>
        public Result<List<ResponseMessage>> RunAuctionProcesses(string clientUserName, MarketplaceTypes? marketplaceType = null, List<Order> orders = null)
        {
            try { return Channel.RunAuctionProcesses(clientUserName, marketplaceType, orders); }
            catch (Exception ex) { return Result<List<ResponseMessage>>.Error(ex, nameof(RunAuctionProcesses)); }
        }
        public Result<List<ResponseMessage>> UpdateOrders(string clientUserName, MarketplaceTypes? marketplaceType = null)
        {
            try { return Channel.UpdateOrders(clientUserName, marketplaceType); }
            catch (Exception ex) { return Result<List<ResponseMessage>>.Error(ex, nameof(UpdateOrders)); }
        }
    }
}
