/*
 * The ACP root-object factories in this namespace hand out this business-logic object. As a
 * service provider it answers only requests for IAcpRootObjectProvider and returns null for any
 * other service type.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.Welrator.Lang.BlockHandling.Umac.DAC
{
    internal class BusinessLogicObject : IBusinessLogicObject, IServiceProvider
    {
        private Func<IAcpRootObjectProvider> RootObjectFactory { get; }

        public BusinessLogicObject(Func<IAcpRootObjectProvider> rootObjectFactory)
        {
            // A null factory is rejected here, so GetService never invokes a null delegate.
            RootObjectFactory = rootObjectFactory ?? throw new ArgumentNullException(nameof(rootObjectFactory));
        }

        public ICoreObject CoreObject { get; set; }

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IAcpRootObjectProvider))
            {
                // The factory is called again on each request, and the provider is not cached.
                return RootObjectFactory();
            }

            return null;
        }
    }
}
