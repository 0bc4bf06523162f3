/*
 * Gathers the block contexts of the global F-program, either all of them or split by whether they
 * have a global context. It also exposes the variable context states, recorded system calls and
 * the inherited mapping from block contexts to data blocks.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IGlobalFProgramContext : IGlobalFProgramContextDataBlockMapping
    {
        IEnumerable<IGlobalFProgramBlockContext> BlockContexts { get; }
        IEnumerable<IGlobalFProgramBlockContext> BlockContextsWithGlobalContext { get; }
        IEnumerable<IGlobalFProgramBlockContext> BlockContextsWithoutGlobalContext { get; }
        IEnumerable<IVariableContextState> ContextStates { get; }

        IGlobalFProgramBlockContext GetBlockContext(IInstructionBlock calledBlock);
        /// <summary>
        /// Looks up the global context state for one runtime group.
        /// </summary>
        IVariableContextState GlobalContextState(IFRuntimegroup runtimegroup);
        IEnumerable<IGlobalFProgramCallLink> SystemCalls { get; }
        void AddSystemCall(IGlobalFProgramCallLink systemCall);
    }
}
