/*
 * Defines event argument objects for stages of a compile. PostCompileChecksArguments reports a
 * finished make whose state the constructor fixes at MakeState.OK, together with the compiled core
 * objects and a required OBs collection of code blocks. The other two types carry only the make
 * context handed to their base.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

#endregion

namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    [PublicUse]
    public class PostCompileChecksArguments : FinishedCompileArguments
    {
        public PostCompileChecksArguments(IMakeContext makeContext, ICollection<ICoreObject> compiledBlocks, ICollection<ICodeBlock> obs)
            : base(makeContext, MakeState.OK, compiledBlocks, true)
        {
            // OBs is required; the base constructor has already received the context and compiled
            // blocks before this check runs.
            if(obs == null)
            {
                throw new ArgumentNullException("obs");
            }
            OBs = obs;
        }

        public ICollection<ICodeBlock> OBs { get; private set; }
    }

    [PublicUse]
    public sealed class InterfaceCompiledEventArguments : CompileEventArguments
    {
        public InterfaceCompiledEventArguments(IMakeContext makeContext) : base(makeContext) { }
    }

    [PublicUse]
    public sealed class CallsUpdatedEventArguments : CompileEventArguments
    {
        public CallsUpdatedEventArguments(IMakeContext makeContext) : base(makeContext) { }
    }    
}
