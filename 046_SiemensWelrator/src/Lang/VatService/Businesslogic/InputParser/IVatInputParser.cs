/*
 * Declares the parsing of user input into idents and constants, plus a factory that creates a
 * parser for one table. The parser is IDisposable and carries a settable ident manager, so each
 * instance holds state that its owner must dispose.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.InputParser
{
    internal interface IVatInputParser : IVatInputString, IDisposable
    {
        IIdentManagerExternal IdentManager { get; set; }

        bool ParseAddress(string input, out IIdent ident, CrossRefLocation? xrefLoc);
        /// <summary>
        /// The three-argument overload has no createTag flag, while this overload lets the caller
        /// choose it.
        /// </summary>
        bool ParseAddress(string input, out IIdent ident, CrossRefLocation? xrefLoc, bool createTag);

        bool ParseValue(string input, Format format, out IConstant constant, CrossRefLocation? xrefLoc);
        /// <summary>
        /// This overload adds an expected TypeClass; both overloads report success as a bool and
        /// hand out the constant through the out parameter.
        /// </summary>
        bool ParseValue(string input, Format format, TypeClass expectedType, out IConstant constant, CrossRefLocation? xrefLoc);

        ///This is a service method which is not part of parsing 
        string GetSymbolStringForIdent(IIdent ident);
    }

    internal interface IVatInputParserFactory
    {
        /// <summary>
        /// isDebuggingTool defaults to true when it is omitted.
        /// </summary>
        IVatInputParser CreateInputParserFor(IVarTableStorage table, bool isDebuggingTool = true);
    }
}
