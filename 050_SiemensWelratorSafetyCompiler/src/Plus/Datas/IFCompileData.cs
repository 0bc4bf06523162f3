using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using ICompileCommonData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;

namespace Siemens.Welrator.Safety.Compiler.Plus.Datas
{
    /// <summary>
    /// This instance will contain and do all possible things which our compile has to do.
    /// </summary>
    /// <remarks>If it's compiled by custom program is only defined by best-guess / fcpu.HasNoF</remarks>
    internal interface IFCompileData
    {
        /// <summary>
        /// Progress reporting for the compile run.
        /// </summary>
        IProgressFeedback ProgressFeedback { get; }
        /// <summary>
        /// gets the <see cref="ICommand"/> which wants to execute this compile step.
        /// </summary>
        ICommand CompileCommand { get; }
        /// <summary>
        /// gets the TIA function which defines if we wants to compile special treatments (S7-1500 / S7-400).
        /// Please use this instead of the <see cref="ICompileData"/>
        /// </summary>
        ICompileCommonData CompileCommonData { get; }

        /// <summary>
        /// gets the <see cref="ICompileData"/>. 
        /// </summary>
        /// <exception cref="System.ArgumentNullException"> if the underlaying ICompileData instance is null.</exception>
        ICompileData CompileData { get; }

        /// <summary>
        /// Result of the F-compile; IsCompileResultValid and OverallCompileResult below reflect
        /// this result.
        /// </summary>
        IFCompileResult FCompileResult { get; }

        /// <summary>
        /// Working context used for view access.
        /// </summary>
        IWorkingContext ViewWorkingContext { get; }
        /// <summary>
        /// All fblocks which should be compiled including error / fast commissioning blocks.
        /// </summary>
        IEnumerable<IFBlock> FBlocksToCompile { get; }
        /// <summary>
        /// The CPU being compiled, which is not necessarily an F-CPU.
        /// </summary>
        IUnspecificCpu Cpu { get; }

        /// <summary>
        /// null if not <see cref="HasFProgram"/>, use <see cref="HasFProgram"/> to check.
        /// </summary>
        IFCpu FCpu { get; }
        /// <summary>
        /// null if not <see cref="HasFProgram"/>, use <see cref="HasFProgram"/> to check.
        /// </summary>
        IFProgram FProgram { get; }

        /// <summary>
        /// Check this before reading FCpu or FProgram, because both are null when it is false.
        /// </summary>
        bool HasFProgram { get; }

        /// <summary>
        /// True when the compile result is valid.
        /// </summary>
        bool IsCompileResultValid { get; }

        /// <summary>
        /// Overall return value of the whole compile.
        /// </summary>
        CompileReturnValue OverallCompileResult { get; }

        /// <summary>
        /// Coded blocks that were rewritten; they are filled in through AddRewrittenCodedBlock.
        /// </summary>
        IEnumerable<IFCodeBlock> RewrittenCodedBlocks { get; }

        /// <summary>
        /// Add a rewritten coded block to allow correct G-Source generation.
        /// </summary>
        /// <param name="codeBlock">the rewritten coded block</param>
        void AddRewrittenCodedBlock(IFCodeBlock codeBlock);

        /// <summary>
        /// Plain trees, set during the compile.
        /// </summary>
        ITreeEnumeration PlainTrees { get; set; }

        /// <summary>
        /// Flags that are set during the compile and control the later steps.
        /// </summary>
        bool NeedsFinishOfFSignature { get; set; }

        /// <summary>
        /// True when generation still has to be done.
        /// </summary>
        bool GenerationNeeded { get; set; }
    }
}
