namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using System.Collections.Generic;
    using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;

    /// <summary>
    /// Factory for the identifiers, labels, constants and instructions of one compile unit. Every
    /// created item is keyed by its uid, which becomes the model id attribute such as *100#, so
    /// each uid should be unique within the unit.
    /// </summary>
    internal interface ITextLadIdentFactory
    {
        /// <summary>
        /// Creates an Ident with the given identifier at the given uid.
        /// </summary>
        /// <param name="pathElementName">Identifier string</param>
        /// <param name="uId">Uid of the ident within the compile unit, used to get an id model attribute string as *100#, *101#,..</param>
        /// <param name="operandScope">Operand scope of the ident</param>
        /// <returns>Created Ident</returns>
        IIdent CreateIdent(string pathElementName, int uId, OperandScope operandScope);

        /// <summary>
        /// Creates an jump label Ident with the given identifier at the given uid.
        /// </summary>
        /// <param name="name">Identifier string</param>
        /// <param name="uId">Uid of the ident within the compile unit, used to get an id model attribute string as *100#, *101#,..</param>
        /// <returns>Created Label</returns>
        ILabel CreateLabel(string name, int uId);

        /// <summary>
        /// Creates an Constant with the given value at the given uid.
        /// </summary>
        /// <param name="display">Value of the constant</param>
        /// <param name="uId">Uid of the ident within the compile unit, used to get an id model attribute string as *100#, *101#,..</param>
        /// <param name="initInfo">Init info already created from the display string datatype dependant init info e.g. BoolInitInfo, IntInitInfo </param>
        /// <returns>Created Constant</returns>
        IConstant CreateConstant(string display, int uId, IInitInfo initInfo, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags formatFlags);

        /// <summary>
        /// Creates an Ident from the given File Model path.
        /// </summary>
        /// <param name="uId">Uid of the ident within the compile unit, used to get an id model attribute string as *100#, *101#,..</param>
        /// <param name="operandScope">Operand scope of the ident</param>
        IIdent CreateIdent(PathElement[] pathElementName, int uId, OperandScope operandScope);

        /// <summary>
        /// Creates an ident that carries a named value in addition to its path elements, at the
        /// given uid and operand scope.
        /// </summary>
        IIdent CreateNamedValueIdent(PathElement[] pathElements, string namedValue, int uId, OperandScope operandScope);

        /// <summary>
        /// Creates an instruction ident for the given instruction name at the given uid, which
        /// supplies its model id attribute.
        /// </summary>
        IInstruction CreateInstruction(string instructionName, int uId);

        /// <summary>
        /// Get an call(Inline::0) or a global library(GLOBAL_SE61X:1.2.3.4::0) element.
        /// </summary>
        VELVOTROLibraryElement GetPLCLibraryElement(string name, string elementVersion = null);

        /// <summary>
        /// Split the given array index string into its separate constant values.
        /// </summary>
        /// <param name="uid">Uid of the operand within the compile unit, used to mark parsing errors</param>
        IList<int> ProcessLiteralConstant(string arrayIndex, int uid);
    }
}
