/*
 * Supplies the access-control root for force tables. A core object of type VarTableForceData gets
 * a BusinessLogicObject whose provider callback builds a root object with a fixed force-table
 * identifier; any other core object raises ArgumentException.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.Model.Debugging;

namespace Siemens.Welrator.Lang.VAT.DAC.AcpRootObjectSupport
{
  internal class ForceTableAcpRootObjectSupport : IBusinessLogicObjectFactory
  {
    public IBusinessLogicObject CreateBusinessLogicObject(Automation.ObjectFrame.ICoreObject acpRootCoreObject, int serviceCookie)
    {
      if (acpRootCoreObject.IsTypeOf(typeof(VarTableForceData)))
      {
        return new BusinessLogicObject(this.CreateForForceTable);
      }
      else
      {
        throw new ArgumentException($"{this.GetType().FullName} does not know how to provide AcpRootObject for CoreObject {acpRootCoreObject}");
      }
    }

    private IAcpRootObjectProvider CreateForForceTable()
    {
      // Runs each time the BusinessLogicObject is asked for IAcpRootObjectProvider, not when the
      // factory method returns.
      return AcpRootObjectProviderFactory.Create(new AcpRootObject("Siemens.Welrator.Lang.Forcetable"));
    }
  }
}
