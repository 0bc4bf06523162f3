using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel
{
    /// <summary>
    /// Gives the software target (the PLC program's domain entity) of a target object.
    /// </summary>
    public interface IDomainEntityAccess
    {
        ISplSwTarget GetSplSwTarget(ICoreObject target);

        ISplSwTarget TryGetSplSwTarget(ICoreObject target);

        /// <summary>The object of the software target in the working context; null where it has none.</summary>
        ICoreObject TryGetCoreObject(ISplSwTarget target, Siemens.Automation.Basics.IWorkingContext workingContext);
    }
}
