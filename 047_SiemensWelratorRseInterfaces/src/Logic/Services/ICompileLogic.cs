using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Build.DOLExternal;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Defines the interface to the PLC object
    /// </summary>
    public interface ICompileLogic : ICompile
    {
        /// <summary>
        /// Creates and returns messagepath objects with the given context
        /// </summary>
        IMessagePathFactory MessagePathFactory { get; }

        /// <summary>
        /// Compile process state
        /// </summary>
        IDomainServiceProcessState CompileProcessState { get; }
    }
}
