/*
 * Combines the object, business-logic and target-info contracts with a Regenerate call that
 * returns a bool and a Reload call that returns nothing.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IOnlineBlock : IIECPLObject, IBusinessLogicObject, ITargetInfoProvider 
    {
        bool Regenerate();
        void Reload();
    }
}
