/*
 * Service interface registered under a DlcServiceId string that propagates make level, starting
 * either from one make dependency or from a software target.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Build.DOLInternal;


namespace Siemens.Welrator.Lang.Build.DOL
{
    [DlcServiceId("Siemens.Simatic.Lang.Build.DOL.MakeStatePropagator")]
    public interface IMakeStatePropagator
    {
        void PropagateMakeLevel(ISplMakeDependency splMakeDependency);
        void PropagateMakeLevel(SwTarget.DOLExternal.ISplSwTarget splSwTarget);
    }
}
