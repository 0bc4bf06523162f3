/*
 * Supplies the access-control root for watch tables. A core object of type VarTableData gets a
 * BusinessLogicObject whose provider callback builds a root object with a fixed watch-table
 * identifier; any other core object raises ArgumentException.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.Lang.Model.Debugging;

namespace Siemens.Welrator.Lang.VAT.DAC.AcpRootObjectSupport
{
  internal class WatchTableAcpRootObjectSupport : IBusinessLogicObjectFactory
  {
    public IBusinessLogicObject CreateBusinessLogicObject(Automation.ObjectFrame.ICoreObject acpRootCoreObject, int serviceCookie)
    {
      if (acpRootCoreObject.IsTypeOf(typeof(VarTableData)))
      {
        return new BusinessLogicObject(this.CreateForWatchTable);
      }
      else
      {
        throw new ArgumentException($"{this.GetType().FullName} does not know how to provide AcpRootObject for CoreObject {acpRootCoreObject}");
      }
    }

    private IAcpRootObjectProvider CreateForWatchTable()
    {
      // Runs each time the BusinessLogicObject is asked for IAcpRootObjectProvider, not when the
      // factory method returns.
      return AcpRootObjectProviderFactory.Create(new AcpRootObject("Siemens.Welrator.Lang.Watchtable"));
    }
  }
}
