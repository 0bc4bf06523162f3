/*
 * Declares the initial data of a variable line as five read-only strings, together with a
 * disposable checker that parses operand addresses into idents and input values into constants.
 * Each parse reports success as a bool, with an optional cross-reference location, and its errors
 * can be read as message cells and cleared.
 */
namespace Siemens.Welrator.PlcLanguages.VatService
{
using System;
using System.Windows.Forms;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    [PublicUse]
    public interface IVarLineInitialData
    {
        string OperandNameOrAddress { get; }
        string Format { get; }
        string OperandType { get; }
        string Value { get; }
        string Comment { get; }
    }

    [PublicUse]
    public interface IVatSyntaxCheck : System.IDisposable
    {
        /// <summary>
        /// Both are settable, so the ident manager and feedback context are supplied after
        /// construction, unlike the Init method of the technological syntax check.
        /// </summary>
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal IdentManager { get; set; }
        Siemens.Automation.CommonServices.IFeedbackContext FeedbackContext { get; set; }
        Siemens.Automation.CommonServices.IMessageCell[] ErrorMessageCellArray { get; }
        Siemens.Automation.CommonServices.IMessageCell ErrorMessageCell { get; }
        bool ParseAddress(string input, out Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLoc);
        /// <summary>
        /// This overload adds a createTag flag to the three-argument form.
        /// </summary>
        bool ParseAddress(string input, out Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLoc, bool createTag);
        bool ParseValue(string input, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format format, out Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant, System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLoc);
        /// <summary>
        /// Only this overload gives xrefLoc a default of null, so callers may leave it out when
        /// they also pass an expected type class.
        /// </summary>
        bool ParseValue(string input, Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format format, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, out Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant, System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLoc = null);
        void ClearErrorMessages();
        string GetSymbolStringForIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident);
        bool IsObservableOperand(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident);
    }
}
