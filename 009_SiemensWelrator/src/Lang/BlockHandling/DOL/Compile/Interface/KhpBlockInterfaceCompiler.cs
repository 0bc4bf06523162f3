/*
 * Runs the interface step for background compilation by delegating the actual adaptation to
 * TiaForegroundBlockPatcher and returning its result. The executeCheckAndAdapt flag is ignored and
 * no ident adaptation is done here. When an extension memory reset is requested while the
 * interface uses extension memory, a feedback message is logged and compilation still proceeds;
 * the message does not change the return value.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile.Interface
{
    /// <summary>
    /// Interface compiler for khp blocks when compiled in the background.
    /// </summary>
    internal class KhpBlockInterfaceCompiler : IEntityInterfaceCompiler
    {
        /// <summary>
        /// Constructor for KhpBlockInterfaceCompiler
        /// </summary>
        /// <param name="iecplObject">The corresponding IECPLObject object</param>
        public KhpBlockInterfaceCompiler(IIECPLObject iecplObject)
        {
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
        }

        protected IIECPLObject IecplObject { get; }

        /// <summary>
        /// Compile the interface
        /// </summary>
        public bool Compile(bool executeCheckAndAdapt, ICompileLogger compileLogger, bool rebuildAll,
            bool resetExtensionMemory)
        {
            if (compileLogger is null)
            {
                throw new ArgumentNullException(nameof(compileLogger));
            }

            // Short-circuit evaluation means the internal interface cast is made only when a reset
            // is requested.
            if (resetExtensionMemory &&
                ((IBLBlockInterfaceInternal) this.IecplObject.BlockInterface).IsExtensionMemoryUsed)
            {
                compileLogger.LogMessage("FeedbackBlocklogic", "BL_COMPILE_NO_MEMORY_RESET");
            }

            // The cast to IBlock throws InvalidCastException if the object is not a block.
            return TiaForegroundBlockPatcher.TryAdaptInterface((IBlock)this.IecplObject, rebuildAll);
        }
    }
}
