/*
 * Creates WCF proxies for the auction and DirectLink services, reading the "AuctionServiceAddress"
 * preference on every call. A non-blank value selects a plain HTTP SOAP 1.1 endpoint at "/auction"
 * or "/directlink" under that host. Otherwise the default HTTPS address is used, or
 * DirectLinkProxy's parameterless constructor. CreateDirectLinkServiceClient passes a factory
 * delegate rather than a proxy, so each proxy it produces re-reads the preference.
 */
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.DirectLink;
using Zalvira.WCF.Proxy;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Xamarin.Essentials;

namespace Zalvira.App.Mobile
{
    public class ServiceProxyFactory
    {
		private const string defaultAuctionProxyAddress = "https://desktopbridge.example/Mobile/v002/Auction.svc";
        
		public AuctionProxy CreateAuctionProxy()
        {
            var customAddress = Preferences.Get("AuctionServiceAddress", null);
            if (!string.IsNullOrWhiteSpace(customAddress))
            {
                // The preference is inserted verbatim between the scheme and the path, so it must
                // be a host, optionally with a port, and must not include a scheme.
                var url = $"http://{customAddress}/auction";
                // The custom host is addressed with SOAP 1.1 and UTF-8 text encoding, where the
                // default binding keeps the encoder's own settings. Replies such as a pick list's
                // order items outgrow the transport's 65,536-byte default, so the limit is raised.
                var customBinding = new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.Soap11, System.Text.Encoding.UTF8), new HttpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue });
                var customEndpointAddress = new EndpointAddress(url);
                return new AuctionProxy(binding: customBinding, remoteAddress: customEndpointAddress);
            }
            // The default uses HTTPS with the encoder's and transport's own default settings,
            // including the default received-message size limit.
            var defaultBinding = new CustomBinding(new TextMessageEncodingBindingElement(), new HttpsTransportBindingElement());
            var defaultEndpointAddress = new EndpointAddress(defaultAuctionProxyAddress);
            return new AuctionProxy(binding: defaultBinding, remoteAddress: defaultEndpointAddress);
        }

        public DirectLinkProxy CreateDirectLinkProxy()
        {
            var customAddress = Preferences.Get("AuctionServiceAddress", null);
            if (string.IsNullOrWhiteSpace(customAddress))
                return new DirectLinkProxy();
            else
            {
                var url = $"http://{customAddress}/directlink";
                // Unlike the custom auction binding, this one keeps the transport's default
                // message size limits.
                var customBinding = new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.Soap11, System.Text.Encoding.UTF8), new HttpTransportBindingElement());
                var endpointAddress = new EndpointAddress(url);
                return new DirectLinkProxy(customBinding, endpointAddress);
            }
        }

        public DirectLinkServiceClient CreateDirectLinkServiceClient()
        {
            return new DirectLinkServiceClient(() => CreateDirectLinkProxy());
        }
    }
}
