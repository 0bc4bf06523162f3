/*
 * Answers a service request for IAcpRootObjectProvider by calling the factory given to the
 * constructor, and returns null for every other service type; CoreObject is a settable slot that
 * this class never reads.
 */
using System;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.Welrator.Lang.VAT.DAC.AcpRootObjectSupport
{
  internal class BusinessLogicObject : IBusinessLogicObject, IServiceProvider
  {
    public BusinessLogicObject(Func<IAcpRootObjectProvider> rootObjectFactory)
    {
      RootObjectFactory = rootObjectFactory ?? throw new ArgumentNullException(nameof(rootObjectFactory));
    }

    private Func<IAcpRootObjectProvider> RootObjectFactory { get; }

    public Automation.ObjectFrame.ICoreObject CoreObject { get; set; }

    object IServiceProvider.GetService(Type serviceType)
    {
      if (serviceType == typeof(IAcpRootObjectProvider))
      {
        // The factory is called on each request, so each lookup gets a newly built provider.
        return this.RootObjectFactory();
      }

      return null;
    }
  }
}
