/*
 * Declares the call-info contract the block logic uses beyond ICallInfo: the callee and its
 * instance, the actual parameters, the template values, and the parser, error and uid plumbing.
 * CallInfo implements it and keeps its state in partial classes. Members that take a parameter
 * number, such as SetActPara, SetActParaComment and GetFormalSWType, count from 1, while
 * GetParameterArray is indexed from 0. UpdateTemplateCardinality replaces the parameter array,
 * ParaNum and LibraryParameterExpanded together so that they stay index-aligned.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// The call info internal of the PLC languages (implemented by CallInfo): the public call info and what the parts of the block logic add.
    /// </summary>
    public interface ICallInfoInternal : ICallInfo
    {
        void SetBlockInterfaceInfo(IReference[] op, int uID, bool compile, IIdent oldCallee);

        void SetGenericInterface(IReference[] op, int uID);

        void HandlePredefinedAssignment(Mnemonic mnemonic);

        int IDB_UId { get; set; }

        Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager { get; set; }

        /// <summary>
        /// Returns the live array, not a copy. Slot k holds parameter number k+1. A slot can be
        /// null after UpdateTemplateCardinality adds new expanded parameters.
        /// </summary>
        Parameter[] GetParameterArray();

        IList<IIdent> LifetimeStarts { get; }

        bool CheckParameterSpecialCallInfo(int num);

        bool BlockInterface_ParameterChanged(IIdent oldCallee, IBlockInterfaceInfo newBlockI);

        /// <summary>
        /// Does nothing when only errors are logged, when there are no parameters or no
        /// instruction, when the instruction needs a call update, or when names and values are
        /// unchanged. Otherwise each parameter moves by name into the new layout, and any without a
        /// match is deleted.
        /// </summary>
        void UpdateTemplateCardinality();

        IBlockInterfaceInfo BlockInterfaceInfo { get; set; }

        IIdent Callee { get; set; }

        void CheckAndSetTemplateValuesAndImplementationForTheOperand();

        ICompileUnit CompileUnit { get; set; }

        bool ENOConnected { get; set; }

        IInstruction GenericInterface { get; set; }

        IReference GetActPara(int num);

        string GetFormalParaSymbol(int num);

        /// <summary>
        /// Takes a 1-based number; the library call update passes its array index plus one.
        /// </summary>
        ISplSwType GetFormalSWType(int num);

        bool HasEN { get; set; }

        bool HasENO { get; set; }

        IIdent IDB { get; set; }

        bool IsCompile { get; }

        bool IsFB { get; }

        bool IsSpecialCallInfo { get; set; }

        /// <summary>
        /// Index-aligned with GetParameterArray. It is null when there is no generic interface.
        /// </summary>
        ILibraryParameterInfo[] LibraryParameterExpanded { get; }

        bool LogOnlyError { get; set; }

        IErrorLogger ErrorObject { get; set; }

        IUIdProvider UidProvider { get; set; }

        IAWLCheck ParameterCheck { get; set; }

        Parser Parser { get; set; }

        int ParaNum { get; set; }

        bool SetActPara(int num, IReference parameter);

        bool SetActParaComment(int num, ICommentItem commentItem);

        void SetDefaultTemplateParameters();

        bool SetTemplateParameterWithCheckParameterType();

        /// <summary>
        /// The three template dictionaries must already exist. They are created on the first read
        /// of TemplateType, TemplateCardinality or TemplateOperation. All three get the same
        /// operand array.
        /// </summary>
        void SetTemplateValuesOperands(Siemens.Welrator.PlcLanguages.BlockLogic.IReference[] op);

        /// <summary>
        /// Assigning any template dictionary clears the existing one and copies in the given
        /// entries. Assigning null only clears it.
        /// </summary>
        IDictionary<string, int> TemplateCardinality { get; set; }

        string TemplateCompiler { get; set; }

        IDictionary<string, string> TemplateOperation { get; set; }

        IDictionary<string, ISplSwType> TemplateType { get; set; }

        int UId { get; set; }

        void UpdateLibraryParameterExpanded();

        TokenProperty Valid { get; set; }

        string Xml { get; set; }

        void SetParameters(TokenBase callInfoToken, IUIdProvider uidProvider, Parser parser);

        bool CreateFromUserTokens(TokenList userTokens, Parser parser);

        bool CheckParameters();

        void SetTemplateParametersForCodeBlock(string codeBlockName);

        void SetActualTokens(int num, TokenBase[] tokens);

        bool GetXmlParas(System.Xml.XmlWriter writer);

        void GetSyntacticalText(System.Text.StringBuilder statementBuilder);

        bool AdaptInstructionVersion(IInstruction instruction, bool keepUsedParameters);

        bool UpdateCallInfo(string xml, IUIdProvider uidProvider, bool keepOldAndForce, bool deleteActualParameterOnAdaption, Mnemonic mnemonic);

        Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.SymbolInformation.ISymbolFunctionInformation SymbolFunctionInformation { get; set; }
    }
}
