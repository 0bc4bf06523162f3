/*
 * Gathers block-logic services behind one interface, inheriting parse constants and
 * location-navigator factory access. Most members are creators that take nothing, a compile unit,
 * an ident manager or an instruction and return a service interface: references, error loggers,
 * statement compilers, expansion and template helpers, parameter and UID managers, and info
 * managers. A few members compute a result instead, such as an operator string, a cross-reference
 * access kind or a language level. The interface declares no state, so any required call order
 * comes from the arguments, for example a temp ident provider or a type converter produced by one
 * member and passed to another.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.DataOpenness.Version;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.AccessValidation;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.AwlExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ParameterManager;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Expander;
using Siemens.Welrator.PlcLanguages.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.Compiler.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    /// <summary>
    /// <para>
    /// Provides a much wider range of functionality from the Parse/Compile process step during Make
    /// and shall be used in addtional context, like structure- or import processings.
    /// </para>
    /// </summary>
    public interface IBlockLogicExtractionInterface : IParseConstants, ILocationNavigatorFactoryProvider
    {
        #region From DOLInternal.Ident.STL.STLCompilerUtilities
        string GetAwlOperatorString(Mnemonic mnemonic, AwlOperator awlOperator);
        /// <summary>
        /// Built for one PLC info object; CreateInstructionTemplates takes the resulting converter,
        /// so create it first for the target PLC.
        /// </summary>
        IOperandTypeStringConverter CreateOperandTypeStringConverter(VELVOTROInfo plc);
        #endregion

        #region From DOL.Internal.BlockLogic.Compiler.References.ReferenceFactory
        IReference CreateAwlReference(int uid, IIdent operand);
        /// <summary>
        /// Two overloads: this one takes a UID and operand like CreateAwlReference, the next
        /// derives an instruction-compiler reference from an existing reference.
        /// </summary>
        IReference CreateInstructionCompilerReference(int uid, IIdent operand);
        IReference CreateInstructionCompilerReference(IReference source);
        #endregion

        #region From BlockLogic.Compiler.IdentInfo
        IIdentInfo CreateIdentInfo();
        #endregion

        #region From BlockLogic.ErrorLogger
        IErrorLogger CreateErrorLogger();
        /// <summary>
        /// Returns the same IErrorLogger type as CreateErrorLogger, so either can be passed
        /// wherever a logger is expected.
        /// </summary>
        IErrorLogger CreateDummyErrorLogger();

        #endregion

        #region From PlusExpandService
        /// <summary>
        /// Requires the internal compile unit; the optional flag defaults to false, so callers that
        /// omit it leave that setting off.
        /// </summary>
        IAwlStatementCompilerInternal CreateAwlStatmentCompiler(ICompileUnitInternal compileUnit, bool setDebugUnitInfoCreator = false);
        IPlusStatementCompiler CreatePlusStatementCompiler(ICompileUnitInternal compileUnit);
        #endregion


        #region From Compiler.InstructionTemplateSupport.TemplateTempIdentProvider
        /// <summary>
        /// CreateStringRidHandler needs the provider returned here, so this call must come first
        /// when both are used.
        /// </summary>
        ICompilerTempIdentProvider CreateCompilerTempIdentProvider(IIdentManager identManager);
        #endregion

        #region From Compiler.UnitCompilerUtilities
        IUnitCompilerServices CreateIUnitCompilerServices();
        #endregion

        #region From BlockLogic.BlockSyntaxCheck
        IBlockSyntaxCheckInternal CreateBlockSyntaxCheck();
        #endregion


        #region From BlockLogic.AwlXRefLocationCreator
        IAwlXRefLocationCreator CreateAwlXRefLocationCreator();
        #endregion


        #region From BlockLogic.InstructionTemplateSupport
        /// <summary>
        /// Needs a converter from CreateOperandTypeStringConverter, the instruction, and the UID
        /// and network id that identify where the template values apply.
        /// </summary>
        IInstructionTemplates CreateInstructionTemplates(IOperandTypeStringConverter typeConverter, IInstruction instruction, int templateValueUId, int templateValueNetId);
        #endregion

        #region From Compiler.PlusExpandService.PlusExpandUtilities
        IPlusExpandUtilities CreatePlusExpandUtilities();
        #endregion

        #region From PlusExpandService.Compiler.Operation.PlusStatement
        IPlusStatement CreatePlusStatement(PlusOperator operation);
        #endregion

        #region From Compiler.InstructionInfo.PatchCallInfoForInstructionsInternal
        /// <summary>
        /// Takes the public ICompileUnit, unlike the statement compiler creators, which need
        /// ICompileUnitInternal.
        /// </summary>
        IPatchCallInfoForInstructionsInternal CreatePatchCallInfoForInstructions(ICompileUnit compileUnit);
        #endregion


        #region From UtilityExpand.ParameterManagement.ParameterManager
        IParameterManager CreateParameterManager();
        #endregion 

        #region From IdentManager.Struct.Compiler.CompileUnitCompiler.StringRidHandler
        PlcLanguages.BlockLogic.Compiler.Util.IStringRidHandler CreateStringRidHandler(ICompilerTempIdentProvider compilerTempIdentProvider);
        #endregion

        #region From ClientServer.Compiler.StatementListSplitter.UIdManager
        IUIdProvider CreateStatementListUIdProvider(ICompileUnit compileUnit); 
        #endregion

        #region From DOL.Internal.BlockLogic._Utilties.StringUtilities
        Siemens.Welrator.PlcLanguages.BlockLogic._Utilties.IStringUtilities CreateStringUtilities();
        #endregion


        #region From Compiler.CompilerUtility
        ICompilerUtility CreateCompilerUtility();
        #endregion


        #region From Simatic.Lang.IdentManager.Extract.Internal.Ident.Instruction.UpdateInfo.InstructionInfoManager
        IInstructionInfoManagerInternal CreateInstructionInfoManager();
        #endregion

        #region From Simatic.Lang.IdentManager.Extract.Internal.Ident.STL.UpdateInfo.AwlAccessExtension
        IAwlAccessExtension CreateAwlAccessExtension();
        #endregion


        #region From Internal.BlockLogic.Compiler.AwlExpandService.CallExpandDiActionList
        ICallExpandDiActionList CreateCallExpandDiActionList();
        #endregion

        #region From Simatic.Lang.IdentManager.Extract.Internal.Ident.STL.UpdateInfo.XRefLocationUpdate.IdentSymbolXRefLocationUpdateForSymbolPathRequested
        /// <summary>
        /// All three arguments are required, so the updater can only be created once the callee
        /// block's interface info is available.
        /// </summary>
        IIdentXRefLocationUpdateForSymbolPathRequested CreateIIdentXRefLocationUpdateForSymbolPathRequested(
                    ICompileUnit compileUnit, IInstruction instruction, IBlockInterfaceInfo calleeblockInterfaceInfo);

        /// <summary>
        /// Computes an access kind from the original one and the symbol-path flag instead of
        /// creating a service.
        /// </summary>
        Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind GetBasicOrAndSymbolAccessKind(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind origAccessKind, bool isSymbolPathRequested);
        #endregion

        #region From Simatic.Lang.IdentManager.Extract.Internal.MasterCopy.MasterCopyCheck.LanguageLevelChecker
        /// <summary>
        /// Returns the code block's language level as an unsigned number rather than a service
        /// object.
        /// </summary>
        uint GetLanguageLevel(ICodeBlock codeBlock);
        #endregion

        #region From Simatic.Lang.IdentManager.Extract.Internal.Utilities.IdentFactoryExtensions
        /// <summary>
        /// Builds extensions around an ident factory the caller already holds.
        /// </summary>
        IIdentFactoryExtensions CreateIIdentFactoryExtensions(IIdentFactory identFactory);
        #endregion
    }
}
