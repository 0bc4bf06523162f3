/*
 * Supplies access-control root objects for instruction profile data. The factory accepts only core
 * objects of type InstructionProfileData and returns a business logic object that holds a
 * delegate. When that object is asked through IServiceProvider for IAcpRootObjectProvider, it
 * invokes the delegate, which builds a provider for a fixed root object name. Any other service
 * type yields null, and any other core object type makes the factory throw.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.Model.Libraries;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DAC.AcpRootObjectSupport
{
  internal class InstructionProfileBusinessLogicObject : IBusinessLogicObject, IServiceProvider
  {
    internal InstructionProfileBusinessLogicObject(Func<IAcpRootObjectProvider> rootObjectFactory)
    {
      // A null factory is rejected here, so GetService can call RootObjectFactory without a check.
      RootObjectFactory = rootObjectFactory ?? throw new ArgumentNullException(nameof(rootObjectFactory));
    }

    ICoreObject IBusinessLogicObject.CoreObject { get; set; }

    private Func<IAcpRootObjectProvider> RootObjectFactory { get; }

    object IServiceProvider.GetService(Type serviceType)
    {
      if(serviceType != typeof(IAcpRootObjectProvider))
      {
        return null;
      }
      // The delegate runs on every request; no result is cached.
      return RootObjectFactory();
    }
  }

  internal class InstructionProfileRootObjectSupport : IBusinessLogicObjectFactory
  {
    IBusinessLogicObject IBusinessLogicObjectFactory.CreateBusinessLogicObject(ICoreObject acpRootCoreObject, int serviceCookie)
    {
      IAcpRootObjectProvider CreateForInstructionProfileRootObjectProvider()
      {
        return AcpRootObjectProviderFactory.Create(new AcpRootObject("Siemens.Simatic.Lang.InstructionProfileData"));
      }

      if(acpRootCoreObject.IsTypeOf(typeof(InstructionProfileData)))
      {
        return
          new InstructionProfileBusinessLogicObject(CreateForInstructionProfileRootObjectProvider);
      }
      // Any core object that is not InstructionProfileData raises an ArgumentException naming this
      // factory type and the object.
      throw new ArgumentException($"{GetType().FullName} does not know how to provide AcpRootObject for CoreObject {acpRootCoreObject}");
    }
  }
}
