using Siemens.Automation.DomainObject;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.SwTarget.DOLExternal
{
    /// <summary>
    /// Contains all informations to identify a current SwTarget.
    /// </summary>
    [PublicUse]
    public interface ISplSwTarget : IDomainObject, Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget.ISwTarget
    {
        /// <summary>
        /// Gets the name of the SwTarget.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Indicates that the active target is for classic devices.
        /// </summary>
        bool IsClassic { get; }

        /// <summary>
        /// Flag for a virtual PLC target, next to IsClassic. The two are separate booleans, so the
        /// shown contract does not make them exclusive.
        /// </summary>
        bool IsVPlc { get; }
    }
}
