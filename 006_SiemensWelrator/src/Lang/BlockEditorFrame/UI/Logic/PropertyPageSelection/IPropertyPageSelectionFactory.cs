using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection
{
    /// <summary>
    /// A factory for creating PropertyPageSelections based on different input types.
    /// </summary>
    public interface IPropertyPageSelectionFactory
    {
        /// <summary>
        /// Creates a PropertyPageSelection for the given ident.
        /// </summary>
        IPropertyPageSelection CreateFromIdent(IIdent? ident);

        /// <summary>
        /// Creates a PropertyPageSelection for the given Core-Object.
        /// </summary>
        IPropertyPageSelection CreateFromCoreObject(ICoreObject? coreObject);

        /// <summary>
        /// Creates a PropertyPageSelection for the given interface access.
        /// </summary>
        IPropertyPageSelection CreateFromInterfaceAccess(IInterfaceAccess? interfaceAccess);

        /// <summary>
        /// Creates a PropertyPageSelection for the given simple Access.
        /// </summary>
        IPropertyPageSelection CreateFromSimpleAccess(ISimpleAccess? simpleAccess);

        /// <summary>
        /// Creates a PropertyPageSelection for the given structuredTag Access.
        /// </summary>
        IPropertyPageSelection CreateFromStructuredTagAccess(IStructuredTagAccess structuredTagAccess);

        /// <summary>
        /// Creates a PropertyPageSelection for the given type operand.
        /// </summary>
        IPropertyPageSelection CreateFromTypeOperand(ITypeOperand? typeOperand);

        /// <summary>
        /// Creates a PropertyPageSelection for the given global access.
        /// </summary>
        IPropertyPageSelection CreateFromGlobalAccess(IGlobalAccess? globalAccess);

        /// <summary>
        /// Creates a PropertyPageSelection for the given constant.
        /// </summary>
        IPropertyPageSelection CreateFromConstant(IConstant? constant);

        /// <summary>
        /// Creates a PropertyPageSelection for the given local constant.
        /// </summary>
        IPropertyPageSelection CreateFromLocalConstant(ILocalConstant? localConstant);

        /// <summary>
        /// Creates a PropertyPageSelection for the given instruction.
        /// </summary>
        IPropertyPageSelection CreateFromInstruction(IInstructionInternal? instruction, TemplateParameterNamesAndValues templateParameterNamesAndValues);

        /// <summary>
        /// Creates a PropertyPageSelection for the given PLC Block.
        /// </summary>
        IPropertyPageSelection CreateForCodeBlockFromCoreObject(ICoreObject? coreObject);

        /// <summary>
        /// Creates a PropertyPageSelection for the given Block-Interface Member.
        /// </summary>
        IPropertyPageSelection CreateMemberPropertyPageSelection(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member);

        /// <summary>
        /// Creates a PropertyPageSelection for FLG Core Object and a unique uid
        /// </summary>
        IPropertyPageSelection CreateForFLGFromCoreObject( ICoreObject? coreObject, int uid);

        /// <summary>
        /// Creates a PropertyPageSelection for Network
        /// </summary>
        IPropertyPageSelection CreateForNetwork(IBrowsable? blockImposter, ICoreObject? compileUnit);

        /// <summary>
        /// Creates a PropertyPageSelection for verbose (FLG) Comment
        /// </summary>
        IPropertyPageSelection CreateForFLGComment(ICoreObject? blockCoreObject, ICoreObject? commentCoreText, int commentId);

        /// <summary>
        /// Creates a PropertyPageSelection for the given FLG ConnectorTypeOperand
        /// </summary>
        /// <param name="collapsed">Flag for the ConnectorTypeOperandComponent if the Operand should be collapsed.  (FLG only !) </param>
        IPropertyPageSelection CreateForFLGFromTypeOperand(ITypeOperand? typeOperand, int? uid = null, bool collapsed = false);

        /// <summary>
        /// Creates a PropertyPageSelection for multilingual BRIVOBEX comments
        /// </summary>
        IPropertyPageSelection CreateForBrivobexMultilingualComment(ICoreObject? blockCoreObject, ICoreObject? commentCoreText, int commentId);
    }

    /// <summary>
    /// This interface defines a method for providing projekt texts browsables.
    /// </summary>
    internal interface IProvideProjectTexts
    {
        /// <summary>
        /// This method returns an enumerable containing IBrowsables related to projekt texts.
        /// </summary>
        System.Collections.Generic.IEnumerable<IBrowsable> GetProjectTextsBrowsables();
    }
}
