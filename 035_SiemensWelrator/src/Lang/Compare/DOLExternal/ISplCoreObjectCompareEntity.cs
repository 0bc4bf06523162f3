using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Compare.DOLExternal
{
    /// <summary>
    /// Encapsulates Spl related data which are based on SpllCoreObject.
    /// 
    /// </summary>
    [PublicUse]
    public interface ISplCoreObjectCompareEntity : ISplCompareEntity
    {
        /// <summary>
        /// Gets the core object.
        /// </summary>
        /// <value>The core object.</value>
        ICoreObject CoreObject { get; }
    }
}
