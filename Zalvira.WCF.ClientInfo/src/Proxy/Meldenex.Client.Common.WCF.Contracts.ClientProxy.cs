/*
 * A WCF client for the client contract. Create turns a base url into a Clients.svc endpoint
 * address, and each contract method passes its arguments straight to the channel and returns the
 * service's reply.
 */
using System.ServiceModel;
using Zalvira.WCF.Core;
using System;

namespace Zalvira.WCF.Proxy
{
    public class ClientProxy : ClientBase<Zalvira.WCF.Contracts.IClientContract>, Zalvira.WCF.Contracts.IClientContract
    {
        public static ClientProxy Create(string url)
        {
            if(url.EndsWith("/")) {
                url = url.Substring(0, url.Length - 1);
            }
            // The match is case-sensitive. A url already ending in Clients.svc is used as given.
            if(!url.EndsWith("Clients.svc")) {
                url = $"{url}/Clients.svc";
            }
            return new ClientProxy(url);
        }

        /// <summary>
        /// ClientBase's parameterless constructor takes the binding and address from the
        /// application's endpoint configuration.
        /// </summary>
        public ClientProxy()
        {
        }

        public ClientProxy(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress address) : 
                base(binding, address)
        {
        }

        /// <summary>
        /// A basic (SOAP 1.1) HTTP binding to url; https urls use transport security.
        /// </summary>
        public ClientProxy(string url) :
                base(new BasicHttpBinding(url.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None), new EndpointAddress(url))
        {
        }

        public Neatoken Authenticate(Neatoken token, params NeatokenOptions[] options)
        {
            // The options arrive as an array, empty when none are given, and are passed on as that
            // array.
            return base.Channel.Authenticate(token, options);
        }
        
        public System.TimeSpan GetServerOffset(System.DateTime clientTime)
        {
            return base.Channel.GetServerOffset(clientTime);
        }
        
        public CoreResult Update(Neatoken token) {
            return base.Channel.Update(token);
        }
    }
}
