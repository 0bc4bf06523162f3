/*
 * Builds the statement generator for a compile unit, picking one of three generator kinds from the
 * debug switch of the unit's parent code block. Both interface entry points reject a null unit and
 * then fetch a debug info creator and a debug operand reader from the parent's compile context.
 * One entry point makes a new DebugRequestOptimizer and the other takes the caller's. The private
 * overload checks all four dependencies, loads the statement factory by name through the DLC
 * manager, and hands everything to the chosen generator.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using System;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;




using IPlusStatementFactory = Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatementFactory;
using DebugSwitch = Siemens.Welrator.PlcLanguages.PLInterface.DebugSwitch;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    ///   <para>
    ///     Block Logic Statements Generator Factory
    ///   </para>
    /// </summary>
    public sealed class PlusStatementsGeneratorFactory : DlcBase, IPlusStatementsGeneratorFactory
    {
        IPlusStatementsGenerator IPlusStatementsGeneratorFactory.CreatePlusStatementsGenerator(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");

            // A new optimizer is created on every call, so no optimizer state is shared between
            // generators made this way.
            return this.CreatePlusStatementsGenerator(compileUnit, new DebugRequestOptimizer(), GetDebugInfoCreator(compileUnit.Parent),GetDebugOperandReader(compileUnit.Parent));
        }

        IPlusStatementsGenerator IPlusStatementsGeneratorFactory.CreatePlusStatementsGenerator(ICompileUnit compileUnit, IDebugRequestOptimizer debugRequestOptimizer)
        {
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");

            // A null optimizer is not rejected here; the debug services are still fetched first,
            // and the private overload then throws ArgumentNullException for it.
            return this.CreatePlusStatementsGenerator(compileUnit, debugRequestOptimizer, GetDebugInfoCreator(compileUnit.Parent),GetDebugOperandReader(compileUnit.Parent));
        }

        private IPlusStatementsGenerator CreatePlusStatementsGenerator(
          ICompileUnit compileUnit,
          IDebugRequestOptimizer debugRequestOptimizer, IDebugInfoCreator debugInfoCreator, IDebugOperandReader debugOperandReader)
        {
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");

            if (debugRequestOptimizer == null)
                throw new ArgumentNullException("debugRequestOptimizer");

            if (debugInfoCreator == null)
                throw new ArgumentNullException("debugInfoCreator");

            if (debugOperandReader == null)
                throw new ArgumentNullException("debugOperandReader");

            // The cast uses "as", so a loaded object of another type gives null rather than an
            // exception.
            IPlusStatementFactory plusStatementFactory = this.WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.PlusStatementFactory") as IPlusStatementFactory;

            // This cast throws InvalidCastException if the unit's parent does not implement
            // IPlusCodeBlock.
            IPlusCodeBlock plusCodeBlock = (IPlusCodeBlock)compileUnit.Parent;

            DebugSwitch debugSwitch = plusCodeBlock.DebugSwitch;

            switch (debugSwitch)
            {
                // Only this case receives the debug request optimizer; the other generators are
                // built without it.
                case DebugSwitch.Off:
                    return new PlusStatementsGeneratorOptimized(compileUnit, plusStatementFactory, debugRequestOptimizer, debugInfoCreator, debugOperandReader);

                case DebugSwitch.On:
                    return new PlusStatementsGeneratorExtended(compileUnit, plusStatementFactory, debugInfoCreator, debugOperandReader);

                // OnEx and FastCode share the fast-code generator.
                case DebugSwitch.OnEx:
                case DebugSwitch.FastCode:
                    return new PlusStatementsGeneratorFastCode(compileUnit, plusStatementFactory, debugInfoCreator, debugOperandReader);

                // Any other switch value gets the same extended generator as On.
                default:
                    return new PlusStatementsGeneratorExtended(compileUnit, plusStatementFactory, debugInfoCreator, debugOperandReader);
            }
        }


        /// <summary>
        /// The creator is reached in three steps: the block's compile context, then its debug info
        /// compiler service, then that service's creator.
        /// </summary>
        private static IDebugInfoCreator GetDebugInfoCreator(ILanguageServiceProvider plusCodeBlock)
        {
            ICompileContext context = plusCodeBlock.GetLanguageService<ICompileContext>();
            IDebugInfoCompilerService debugInfoBCompiler = context.GetService<IDebugInfoCompilerService>();
            IDebugInfoCreator debugInfoCreator = debugInfoBCompiler.GetDebugInfoCreator();

            return debugInfoCreator;
        }

        /// <summary>
        /// The reader comes straight from the compile context as a service, with no intermediate
        /// compiler service.
        /// </summary>
        private static IDebugOperandReader GetDebugOperandReader(ILanguageServiceProvider plusCodeBlock)
        {
            ICompileContext context = plusCodeBlock.GetLanguageService<ICompileContext>();
            IDebugOperandReader debugInfoBCompiler = context.GetService<IDebugOperandReader>();
            return debugInfoBCompiler;
        }
    }
}
