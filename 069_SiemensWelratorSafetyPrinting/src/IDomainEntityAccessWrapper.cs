using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Interface for a wrapper to safely access secondary model in a given WorkingContext.
    /// This was introduced for the printing module because on TIA UI we move to a WorkingContext world.
    /// All access to this printing-provider have to get adapted to consider the WorkingContext.
    /// If the WorkingContext is not known because it is just called from the UI, it is possible to use
    /// the DefaultDomainEntityAccessWrapper to refer to the DefaultWorkingContext
    /// </summary>
    public interface IDomainEntityAccessWrapper
    {
        /// <summary>
        /// Resolves system library elements for the given fail-safe CPU within the given working
        /// context, so access is tied to that context and not a default one.
        /// </summary>
        ISystemLibraryElementsResolver GetSystemLibraryElementsResolver(IFCpu fCpu, IWorkingContext workingContext);
    }
}
