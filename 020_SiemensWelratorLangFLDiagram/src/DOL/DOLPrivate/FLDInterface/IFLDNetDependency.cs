/*
 * Gathers, as get-only properties, the services reachable from one object: the compile unit and
 * its owning block, ident management and ident info, the working context, gate and part libraries,
 * error logging and feedback, debug block data, syntax check and parser, type converters, the
 * feature set, and compiler, PLUS-expand, instruction-info, AWL-access and ident-factory helpers.
 * Holding one IFLDNetDependency is enough to reach all of them. Since no member has a setter, a
 * consumer cannot swap a service through this interface.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDNetDependency
    {
        ICompileUnit CompileUnit
        {
            get;
        }

        IIdentManager IdentManager
        {
            get;
        }

        /// <summary>
        /// returns the Block-Owner of the CompilerUnit
        /// </summary>
        IBlock Parent
        {
            get;
        }

        IWorkingContext WorkingContext
        {
            get;
        }

        IFLDGateLib GateLib
        {
            get;
        }

        IErrorLogger ErrorLogger
        {
            get;
        }

        Automation.CommonServices.IFeedbackService FeedbackService
        {
            get;
        }

        IDebugBlockInformation DebugBlockInformation
        {
            get;
        }

        /// <summary>
        /// Leads to both the parser and the syntax check through one container, so a caller needs
        /// only this property for either of them.
        /// </summary>
        IFLDNetSyntaxCheckAndParserContainer SyntaxCheckAndParserContainer
        {
            get;
        }

        IOperandTypeStringConverter OperandTypeConverter
        {
            get;
        }

        ITypeConverterFactory TypeConverterFactory
        {
            get;
        }


        PlcLanguages.BlockLogic.FLDiagram.PartLibProxy.IFLDPartLibProxy FLDPartLibProxy
        {
            get;
        }

        IFLGFeatureSet FLGFeatureSet
        {
            get;
        }

        IBlockLogicExtractionInterface BlockLogicExtractionInterface
        {
            get;
        }

        IIdentInfo IdentInfo
        {
            get;
        }

        IPlusExpandUtilities PlusExpandUtilities
        {
            get;
        }

        ICompilerUtility CompilerUtility
        {
            get;
        }

        IInstructionInfoManagerInternal InstructionInfoManager
        {
            get;
        }

        IAwlAccessExtension AwlAccessExtension
        {
            get;
        }

        IIdentFactoryExtensions IdentFactoryExtensions
        {
            get;
        }
    }
}
