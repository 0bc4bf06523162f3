using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl
{
    /// <summary>
    /// This interface can be used to free native idents that are used to generate some AWL instruction.
    /// </summary>
    internal interface IIdentLifeTimeHandler
    {
        /// <summary>
        /// Free the natives that was generated since the last free operation (or since this "helper" was created/provided)
        /// </summary>
        void FreeUsedNatives();


        /// <summary>
        /// Free the natives that was generated since the last free operation (or since this "helper" was created
        /// It uses the StatementWalker interface to find the natives that were used since last FreeUsedNatives
        /// (resp. the creation of the "helper"), because the natives are NOT freed.
        /// </summary>
        /// <param name="lastStatement">the created and inserted last statement (needed to find the inserted statements)</param>
        void FreeUsedNatives(IPlusStatement lastStatement);
    }

    /// <summary>
    /// Provides an IdentManager und an IIdentInfo
    /// </summary>
    internal interface IInstructionGenerator
    {
        /// <summary>
        /// access to the <see cref="IIdentManager"/>, only for internal (compiler-related) use.
        /// </summary>
        IIdentManager IdentManager { get; }

        /// <summary>
        /// gets the <see cref="IIdentInfo"/> which is used to resolve idents
        /// </summary>
        IIdentInfo IdentInfo { get; }
        /// <summary>
        /// Generates the Plus statement with the given operands
        /// </summary>
        /// <param name="op">the operator which should be created</param>
        /// <param name="operands">the operands which should be used</param>
        /// <returns>the plus statement instance</returns>
        IPlusStatement Generates(PlusOperator op, params object[] operands);

    }
}
