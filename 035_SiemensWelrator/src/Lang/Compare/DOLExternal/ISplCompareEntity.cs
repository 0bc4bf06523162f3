using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Compare.DOLExternal
{
    /// <summary>
    /// Encapsulates Spl related data.
    /// </summary>
    [PublicUse]
    public interface ISplCompareEntity
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        ISplCompareEntityId Id { get; }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <value>The target.</value>
        ISwTarget Target { get; }
    }
}
