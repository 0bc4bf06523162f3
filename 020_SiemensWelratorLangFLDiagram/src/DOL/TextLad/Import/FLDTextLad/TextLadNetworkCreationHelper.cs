/*
 * Shared conversions used while building text-ladder networks, exposed through one singleton
 * instance. Enum mappings translate between the parser's section, scope and dereference enums and
 * the ident model's enums. Other helpers convert type strings to software types, turn constant
 * text into init info through the language's syntax check, and read multilingual comments from
 * resource XML. The part and reference creators call into this class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.UserInputHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Exceptions;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    internal class TextLadNetworkCreationHelper
    {
        public const string c_ElementMlc = "S7_MLC";

        private TextLadNetworkCreationHelper()
        {
        }

        /// <summary>
        /// The private constructor makes this the only instance; the class keeps no per-call state.
        /// </summary>
        public static TextLadNetworkCreationHelper Instance { get; } = new TextLadNetworkCreationHelper();

        public int GetUId(IFLDNet fldNet)
        {
            return fldNet.NextUID();
        }

        /// <summary>
        /// Each call obtains a fresh operand type string converter from the PLC's block logic
        /// extraction service and converts the given type string with it.
        /// </summary>
        public ISplSwType GetStringToOperandSoftwareTypeConverter(string type, ICompileUnit compileUnit)
        {
            VELVOTROInfo plc = compileUnit.Parent.PLC;
            IOperandTypeStringConverter operandTypeStringConverterFactory = null;
            if (operandTypeStringConverterFactory == null)
            {
                operandTypeStringConverterFactory = plc.Services.Get<IBlockLogicExtractionInterface>().CreateOperandTypeStringConverter(plc);
            }

            return operandTypeStringConverterFactory.GetOperandSoftwareType(type);
        }

        public IInitInfo GetConstantInitInfo(ICompileUnit compileUnit, string value)
        {
            // Returns null when the compile unit's language has no syntax check, which callers
            // treat as an invalid constant.
            var syntaxCheck = GetSyntaxCheck(compileUnit.Parent, compileUnit.ProgrammingLanguage.ToModelLanguage());
            if (syntaxCheck == null)
            {
                return null;
            }

            IInitInfo initInfo;
            // Undefined is passed as the expected type class, so the syntax check derives the type
            // from the text itself.
            syntaxCheck.InitValue(value, TypeClass.Undefined, out initInfo, false);
            return initInfo;
        }

        /// <summary>
        /// Only InOut and Static are mapped explicitly; every other parser section becomes Temp.
        /// </summary>
        public Siemens.Welrator.Lang.Model.Idents.Section GetSection(Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Section section)
        {
            switch (section)
            {
                case Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Section.InOut:
                    return Siemens.Welrator.Lang.Model.Idents.Section.InOut;
                case Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Section.Static:
                    return Siemens.Welrator.Lang.Model.Idents.Section.Static;
                default:
                    return Siemens.Welrator.Lang.Model.Idents.Section.Temp;
            }
        }

        /// <summary>
        /// Any scope other than Local, Global or Label maps to Constant.
        /// </summary>
        public OperandScope GetTiaOperandScope(OperandsScope operandScope)
        {
            switch (operandScope)
            {
                case OperandsScope.Local:
                    return OperandScope.LocalInstance;
                case OperandsScope.Global:
                    return OperandScope.Global;
                case OperandsScope.Label:
                    return OperandScope.Label;
                default:
                    return OperandScope.Constant;
            }
        }

        public DerefFlags GetTiaDerefFlag(DeRefFlag deRefFlag)
        {
            switch (deRefFlag)
            {
                case DeRefFlag.DeRefDereference:
                    return DerefFlags.DeRefDereference;
                case DeRefFlag.DeRefAddress:
                    return DerefFlags.DeRefAddress;
                default:
                    return DerefFlags.None;
            }
        }

        /// <summary>
        /// Only Global and Local map back by name; Label, Constant and any other scope become
        /// Numeric, so this is not the exact reverse of GetTiaOperandScope.
        /// </summary>
        public OperandsScope GetTextLadOperandScope(OperandScope operandScope)
        {
            switch (operandScope)
            {
                case OperandScope.Global:
                    return OperandsScope.Global;
                case OperandScope.LocalInstance:
                    return OperandsScope.Local;
                default:
                    {
                        return OperandsScope.Numeric;
                    }
            }
        }

        /// <summary>
        /// Returns the comment texts keyed by culture for the resource node whose Id matches. A
        /// null or empty id returns an empty dictionary without searching.
        /// </summary>
        public Dictionary<CultureInfo, string> GetResourceString(string commentId, XmlNodeList resXmlNodelist)
        {
            var comments = new Dictionary<CultureInfo, string>();
            var isMlcValid = false;

            if (!string.IsNullOrEmpty(commentId))
            {
                foreach (XmlNode mlc in resXmlNodelist)
                {
                    // Only the first node with a matching Id is used, because of the break after
                    // its children are read.
                    if (mlc.Attributes["Id"].Value != null && mlc.Attributes["Id"].Value == commentId)
                    {
                        isMlcValid = true;
                        foreach (XmlNode node in mlc.ChildNodes)
                        {
                            var lang = node.Attributes["Lang"].Value;
                            var commentString = node.InnerText;
                            // Each child's Lang must name a known culture, compared
                            // case-insensitively; an unknown language aborts the whole lookup with
                            // an exception naming it.
                            if (CultureInfo.GetCultures(CultureTypes.AllCultures).Any(c => string.Equals(c.Name, lang, StringComparison.OrdinalIgnoreCase)))
                            {
                                // The culture is rebuilt from its LCID to get the cached instance
                                // used as the key. Two children with the same language make
                                // Dictionary.Add throw.
                                var cls = CultureInfo.GetCultureInfo(new CultureInfo(lang).LCID);
                                comments.Add(cls, commentString);
                            }
                            else
                            {
                                throw new TextLadDocumentException(
                                    message:
                                    "CultureInfoNotFoundForTheProvidedLangMessage",
                                    messageParameters: new List<string>() { lang });
                            }
                        }

                        break;
                    }
                }

                // A non-empty id with no matching node is reported as an error instead of
                // returning an empty result.
                if (!isMlcValid)
                {
                    throw new TextLadDocumentException(
                        message:
                        "MlcIdNotFoundInResourceFileMessage",
                        messageParameters: new List<string>() { commentId });
                }
            }

            return comments;
        }

        private ISyntaxCheck GetSyntaxCheck(IBlock parent, ProgrammingLanguage language)
        {
            Type identificationClass = null;
            // Only the FBD, FUP, STEP7Graphic and Graph languages map to a syntax check service
            // type; any other language leaves it null, and the method returns null.
            switch (language)
            {
                case ProgrammingLanguage.FBD:
                case ProgrammingLanguage.FUP:
                case ProgrammingLanguage.STEP7Graphic:
                case ProgrammingLanguage.Graph:
                    identificationClass = typeof(IFLGCompileSyntaxCheck);
                    break;
            }

            ISyntaxCheck syntaxCheck = null;
            if (identificationClass != null)
            {
                syntaxCheck = (ISyntaxCheck)parent.GetLanguageService(identificationClass);
            }

            return syntaxCheck;
        }
    }
}
