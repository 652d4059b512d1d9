// Stand-in for the company's servers: serves a WCF contract as SOAP 1.1 (no addressing), the way
// ClientBase with TextMessageEncoding(Soap11) calls it, over DataContractSerializer.
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace Zalvira.Server
{
    /// <summary>The object whose methods answer a contract's operations; BaseUrl is the address the call came to.</summary>
    public abstract class SoapService
    {
        public string BaseUrl;
    }

    /// <summary>
    /// One contract at one path. The operation is the body's first element (the OperationContract
    /// Name); each parameter is the child element named like the contract's parameter, read with
    /// the parameter's type; the service object has a public method of the same name and
    /// parameters. Operations the service lacks answer with a fault.
    /// </summary>
    public sealed class SoapEndpoint
    {
        private const string Env = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly SoapService service;
        private readonly object sync;
        private readonly string ns;
        private readonly Dictionary<string, MethodInfo> operations;
        private readonly Type[] knownTypes;

        public SoapEndpoint(Type contract, SoapService service, object sync)
        {
            this.service = service;
            this.sync = sync;
            ns = contract.GetCustomAttribute<ServiceContractAttribute>()?.Namespace ?? "http://tempuri.org/";
            operations = contract.GetMethods()
                .Select(m => (m, op: m.GetCustomAttribute<OperationContractAttribute>()))
                .Where(x => x.op != null)
                .GroupBy(x => x.op.Name ?? x.m.Name)
                .ToDictionary(g => g.Key, g => g.First().m);
            knownTypes = contract.GetCustomAttributes<ServiceKnownTypeAttribute>().SelectMany(a => a.Type != null ? new[] { a.Type }
                : (IEnumerable<Type>)(a.DeclaringType ?? contract).GetMethod(a.MethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { contract })).Distinct().ToArray();
        }

        public async Task HandleAsync(HttpContext context)
        {
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            body.Position = 0;
            string name = null;
            byte[] reply;
            try
            {
                var reader = XmlDictionaryReader.CreateTextReader(body, XmlDictionaryReaderQuotas.Max);
                if (!reader.ReadToFollowing("Body", Env)) throw new FaultException("No SOAP body");
                reader.Read();
                reader.MoveToContent();
                // The operation is chosen by the local name of the body's first element, and the
                // SOAPAction header is never read. WCF, by default, dispatches on the message's
                // action instead, so an envelope whose action and body element disagree is routed
                // differently here.
                name = reader.LocalName;
                if (!operations.TryGetValue(name, out var op)) throw new FaultException($"Unknown operation {name}");
                var impl = service.GetType().GetMethod(op.Name, op.GetParameters().Select(p => p.ParameterType).ToArray())
                    ?? throw new FaultException($"The stand-in does not serve {name}");
                var parameters = op.GetParameters();
                var args = parameters.Select(p => p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        int i = Array.FindIndex(parameters, p => p.Name == reader.LocalName);
                        if (i < 0) { reader.Skip(); continue; }
                        args[i] = new DataContractSerializer(parameters[i].ParameterType, parameters[i].Name, ns, knownTypes).ReadObject(reader, false);
                    }
                }
                lock (sync)
                {
                    service.BaseUrl = $"{context.Request.Scheme}://{context.Request.Host}";
                    object result;
                    try { result = impl.Invoke(service, args); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                    reply = Envelope(w =>
                    {
                        w.WriteStartElement(name + "Response", ns);
                        if (op.ReturnType != typeof(void))
                            new DataContractSerializer(op.ReturnType, name + "Result", ns, knownTypes).WriteObject(w, result);
                        w.WriteEndElement();
                    });
                }
                context.Response.StatusCode = 200;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"SOAP {name}: {e.Message}");
                reply = Envelope(w =>
                {
                    w.WriteStartElement("s", "Fault", Env);
                    w.WriteElementString("faultcode", "", e is FaultException ? "s:Client" : "s:Server");
                    w.WriteStartElement("faultstring", "");
                    w.WriteAttributeString("xml", "lang", null, "en-US");
                    // The fault carries the message of whatever exception was thrown, including
                    // ones from the service methods that are not FaultException. WCF, unless
                    // exception detail is switched on for the service, replaces such messages with
                    // a generic internal-error text and passes on only the text of FaultException.
                    w.WriteString(e.Message);
                    w.WriteEndElement();
                    w.WriteEndElement();
                });
                context.Response.StatusCode = 500;
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.Body.WriteAsync(reply);
        }

        private static byte[] Envelope(Action<XmlDictionaryWriter> writeBody)
        {
            var ms = new MemoryStream();
            using (var w = XmlDictionaryWriter.CreateTextWriter(ms, new UTF8Encoding(false), false))
            {
                w.WriteStartElement("s", "Envelope", Env);
                w.WriteStartElement("s", "Body", Env);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return ms.ToArray();
        }
    }
}
