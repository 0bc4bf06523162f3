using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Make;

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// State of one make run, given to compile clients. It combines the action context with the
    /// compile context, adding the PLC, the current item, the selection and logging.
    /// IsSecondMakeLoop lets clients tell a repeated pass apart from the first one. CurrentMakeItem
    /// is the block that is being prepared now, so it changes as the run moves through the
    /// selection.
    /// </summary>
    [PublicUse]
    public interface IMakeContext : IActionContext, IMakeCompileContextBase
    {
        /// <summary>
        /// Gets the PLC.
        /// </summary>
        /// <value>The PLC.</value>
        VELVOTROInfo PLC { get; }

        /// <summary>
        /// Gets the block currently to be prepared.
        /// </summary>
        /// <value>The current make item.</value>
        IIECPLObject CurrentMakeItem { get; }

        /// <summary>
        /// Gets the selection information.
        /// </summary>
        /// <value>The selection.</value>
        IMakeSelection Selection { get; }

        /// <summary>
        /// Gets a value indicating whether [is compiling is consistent].
        /// </summary>
        /// <value><c>true</c> if [is consistent compile]; otherwise, <c>false</c>.</value>
        bool IsConsistentCompile { get; }

        /// <summary>
        /// Gets the compile phase.
        /// </summary>
        /// <value>The compile phase.</value>
        IecplCompilePhase CompilePhase { get; }

        /// <summary>
        /// Gets the start time of compiled.
        /// </summary>
        /// <value>The start time of compile.</value>
        DateTime StartTimeOfCompile { get; }

        /// <summary>
        /// Gets a value indicating if the current iteration of the make context represents a second run.
        /// Some clients need to have access to this knowledge.
        /// </summary>
        bool IsSecondMakeLoop { get; }

        /// <summary>
        /// Gets an object that provides convenience functions for message logging.
        /// </summary>
        IMakeLogging Log { get; }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        /// <value>
        /// The working context.
        /// </value>
        IWorkingContext WorkingContext { get; }
    }
}
