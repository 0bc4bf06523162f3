using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Core.DebugWriteAccess
{
    /// <summary>
    /// Factory for debug write access. The online and the offline target are passed separately.
    /// </summary>
    internal interface IFailsafeDebugWriteAccessBlFactory
    {
        /// <summary>
        /// Creates a simple operand bound to the offline target. The result is IDisposable and is
        /// owned by the caller.
        /// </summary>
        IFDebugSimpleOperand CreateFDebugClassicSimpleOperand(ISimpleAccess operand, ICoreObject offlineTarget);
        /// <summary>
        /// Needs both targets, the online one and the offline one.
        /// </summary>
        IFDebugJobResetter CreateFDebugJobResetter(ICoreObject onlineTarget, ICoreObject offlineTarget);

        /// <summary>
        /// some features need to write access values to safety modules
        /// in outside sim mode (STL) we use debugschema and create an own interpretation of debugschema locally
        /// </summary>
        IFailsafeDebugWriteAccessProxy CreateWriteAccess(ICoreObject offlineCpu);
    }
}
