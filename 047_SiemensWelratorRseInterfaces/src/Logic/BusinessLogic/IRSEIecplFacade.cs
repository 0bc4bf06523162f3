/*
 * Lookup contract that maps a browsable object to its controller target core object, a core object
 * to its business-logic block, and an RSE core object to an IECPL object.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface IRSEIecplFacade
    {
        ICoreObject GetControllerTarget(IBrowsable browsableObject);

        IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block);

        IIECPLObject GetIecplBlObject(IRSECoreObject iecplCoreObject);

    }
}
