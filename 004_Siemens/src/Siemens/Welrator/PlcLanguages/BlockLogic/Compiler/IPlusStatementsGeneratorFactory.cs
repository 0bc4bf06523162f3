using Siemens.Automation.MissingPieces.DlcUtilities;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.Compiler.DOLInternal.Internal;
using Siemens.Welrator.Lang.CopyObjects.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Compiler.DOLInternal.Factory;
using Siemens.Welrator.Lang.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossReference;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.Processor.MemoryManager;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Automation.FrameworkExtensions.Compatibility;
using Siemens.Welrator.PlcLanguages.Compiler.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Creates plus statements generator.
    /// </summary>
    public interface IPlusStatementsGeneratorFactory
    {
        /// <summary>
        /// Creates plus statements generator.
        /// </summary>
        /// <param name="compileUnit">Unit to create plus generator on.</param>
        /// <returns>Instance of plus generator.</returns>
        IPlusStatementsGenerator CreatePlusStatementsGenerator(ICompileUnit compileUnit);

        /// <inheritdoc cref="CreatePlusStatementsGenerator(ICompileUnit)"/>
        /// <param name="debugRequestOptimizer">
        /// Defines debugging information request processing optimizer to set on newly created
        /// plus statements generator.
        /// </param>
        IPlusStatementsGenerator CreatePlusStatementsGenerator(
            ICompileUnit compileUnit, IDebugRequestOptimizer debugRequestOptimizer);
    }
}
