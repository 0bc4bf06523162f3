/*
 * Declares, as read-only properties, the ident lookup and management services, the block, an
 * int-to-int mapping, compiler utilities, instruction info and ident factory extensions that a
 * convert helper needs. It also declares four factory methods: one for a temp-ident provider, one
 * for a new reference built from a source reference, and two for exceptions.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;

#pragma warning disable 1591   // Missing XML-Kommentar für öffentlich sichtbaren Typ oder Element

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency
{
    /// <summary>
    /// helper interface to resolve circular dependencies in assemblies IL#1695760
    /// </summary>
    internal interface IConvertHelperBaseDependency
    {
        IIdentInfo IdentInfo { get; }
        IIdentManager IdentManager { get; }
        IBlock Block { get; }

        Func<int, int> MC7UidProvider { get; }

        ICompilerUtility CompilerUtility { get; }

        IInstructionInfoManagerInternal InstructionInfoManager { get; }

        IIdentFactoryExtensions IdentFactoryExtensions { get; }

        ICompilerTempIdentProvider CreateCompilerTempIdentProvider();
        IReference CreateNewInstructionCompilerReference(IReference source);
        /// <summary>
        /// Both exception factories return the exception instead of throwing it, so the caller
        /// chooses where to throw.
        /// </summary>
        Exception CreateNewPlusExpandException(string message);
        Exception CreateNewInstructionCompilerException(string message);
    }
}
