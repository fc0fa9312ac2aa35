// Host glue for Mono, not product code: IIS runs a WCF operation of an ASP.NET-compatible service with the request's
// HttpContext.Current, Mono's SvcHttpHandler runs it on another thread without it. This service behaviour (Web.config:
// behaviorExtensions "operationHttpContext") sets it from the request context that carries it. It also registers the
// EF resources (EntityResources) before the site's first request, as the site needs them before its first ObjectContext.
// Mono's formatter of a synchronous operation drops the operation's [ServiceKnownType]s, which WCF passes to its
// DataContractSerializer (KeepAlive's Change.RelatedObject): OperationKnownTypes hands them to it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Web;

[assembly: PreApplicationStartMethod(typeof(EntityResources.EntityResourceResolver), "Register")]

namespace WebExtensions
{
    public class OperationHttpContext : BehaviorExtensionElement, IServiceBehavior, ICallContextInitializer
    {
        public override Type BehaviorType
        {
            get { return typeof(OperationHttpContext); }
        }

        protected override object CreateBehavior()
        {
            return this;
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                foreach (EndpointDispatcher endpoint in channelDispatcher.Endpoints)
                {
                    foreach (DispatchOperation operation in endpoint.DispatchRuntime.Operations)
                    {
                        operation.CallContextInitializers.Add(this);
                    }
                }
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (OperationDescription operation in serviceDescription.Endpoints.SelectMany(e => e.Contract.Operations))
            {
                if (operation.KnownTypes.Count > 0 && operation.Behaviors.Find<DataContractSerializerOperationBehavior>() == null)
                {
                    operation.Behaviors.Add(new OperationKnownTypes(operation));
                }
            }
        }

        // Mono's HttpRequestContext.Context (AspNetHttpContextInfo).Source is the request's HttpContext
        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            HttpContext previous = HttpContext.Current;
            object request = OperationContext.Current.RequestContext;
            object info = request.GetType().GetProperty("Context").GetValue(request, null);
            HttpContext.Current = (HttpContext)info.GetType().GetProperty("Source").GetValue(info, null);
            return previous;
        }

        public void AfterInvoke(object correlationState)
        {
            HttpContext.Current = (HttpContext)correlationState;
        }
    }

    public class OperationKnownTypes : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operation;

        public OperationKnownTypes(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, knownTypes.Concat(operation.KnownTypes).ToList());
        }
    }
}
