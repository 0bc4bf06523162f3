using Siemens.Automation.Basics.Messaging;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Safety.OpcUa.Client;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Says what a compile was started on. Unsupported covers any selection that is neither a
    /// program blocks folder nor a CPU.
    /// </summary>
    internal enum CompileSelection
    {
        Unsupported,
        ProgramBlocksFolder,
        Cpu
    }

    /// <summary>
    /// Keeps track of the currently running safety compile operations
    /// </summary>
    public interface ISafetyCompileTracker
    {
        /// <summary>
        /// Callers share this mutable set. Adding or removing ids changes what every holder of the
        /// tracker sees.
        /// </summary>
        HashSet<string> ActiveCompileIds { get; }
    }
}
