using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
    using Siemens.Welrator.Lang.Documents.DOL;
    using Siemens.Welrator.Lang.Documents.DOLInternal;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Feedback;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.ElementFactory;
    using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlcTarget.FLD;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Exception;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
    using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml;
    using INetworkPragma = Siemens.Welrator.Lang.Documents.DOLInternal.INetworkPragma;

    /// <summary>
    /// Facade class which import TextLAD.
    /// </summary>
    internal class TextLadDocumentImporter : ITextLadDocumentImporter
    {
        public const string c_NetworkTitleMlc = "s7_networktitle";
        public const string c_NetworkCommentMlc = "s7_networkcomment";
        /// <summary>
        /// Mixed-case names used as the key when a title or comment is registered with the MLC
        /// mapper.
        /// </summary>
        public const string c_NetworkTitle = "S7_NetworkTitle";
        public const string c_NetworkComment = "S7_NetworkComment";
        public const string c_DefinedPragma = "The defined pragma '";
        public const string c_InvalidNetworkPragma = "' is invalid.";
        public const string c_UnknownNetworkPragma = "' is unknown.";
        public const string c_DuplicateNetworkPragma = "Duplicate pragma ";
        /// <summary>
        /// Set at the start of each Import and true only for LAD or FBD blocks with the MLC feature
        /// toggle on; DoImport reads it to decide whether resource texts are used.
        /// </summary>
        private bool isLadMlcSupportedBlock;
        private List<DocumentPragma> m_NetworkPragmas;
        private List<ITextLadMessage> m_ListOfErrorNetworkPragmaMessages;
        /// <summary>
        /// Method to import LAD or FBD blocks.
        /// </summary>
        /// <param name="block">FXM block (not null)</param>
        /// <param name="source">source TextLAD source</param>
        /// <param name="resXmlNodelist">List of nodes in Resource Xml</param>
        /// <returns>
        /// list of source messages if any when source does not contain the keyword "NETWORK" returns null
        /// </returns>
        public IEnumerable<ITextLadMessage> Import(IIECPLObject block, string source, XmlNodeList resXmlNodelist)
        {
            // The keyword check ignores case, so "network" also passes. Null here means nothing
            // was imported and there are no messages, which differs from returning an error list.
            if (string.IsNullOrEmpty(source) || source.IndexOf("NETWORK", StringComparison.OrdinalIgnoreCase) < 0)
            {
                return null;
            }
            // If CoreObject or its source-data attribute set is missing, the null-conditional
            // chain yields null, neither comparison holds and the flag is false.
            this.isLadMlcSupportedBlock = (((IGeneralBlockSourceData)block.CoreObject?.TryGetAttributeSet(typeof(IGeneralBlockSourceData)))?.BlockLanguage == ProgrammingLanguage.LAD
                || ((IGeneralBlockSourceData)block.CoreObject?.TryGetAttributeSet(typeof(IGeneralBlockSourceData)))?.BlockLanguage == ProgrammingLanguage.FBD) && FeatureLadMlcExportImport.IsFeatureEnabled();
            m_ListOfErrorNetworkPragmaMessages = new List<ITextLadMessage>();

            // Validation of new pragmas added in source
            var allPragmasList = ExtractAllNetworkPragmas(source);
            // Each brace block is parsed and validated on its own, so duplicates are found only
            // within one block, while errors from all blocks accumulate in the shared list.
            foreach (string pragma in allPragmasList)
            {
                m_NetworkPragmas = ExtractNetworkPragmas(pragma);
                var networkPragmaList = ValidateNetworkPragmas(m_NetworkPragmas, resXmlNodelist);
                ValidateForDuplicatePragmas(networkPragmaList);
            }

            if (m_ListOfErrorNetworkPragmaMessages.Count == 0)
            {
                // The identifier manager registration covers both parsing and network import, and
                // it is released when the using block ends, even when an exception escapes.
                using (block.IdentManager.Register(IdentManagerRegisterMode.Parsing))
                {
                    var compileUnits = ((IBlock) block).CompileUnits;
                    // The parser is bound to the first compile unit, so the block must already
                    // have at least one compile unit at index 0.
                    var parseResult = this.ParseSource(source, compileUnits[0]);
                    // Parse messages are returned unchanged and no network is written.
                    if (parseResult.Messages.Any())
                    {
                        return parseResult.Messages;
                    }

                    return ImportNetworks(compileUnits, parseResult.TextLadNetworks, resXmlNodelist);
                }
            }
            return m_ListOfErrorNetworkPragmaMessages;
        }

        private ITextLadParseResult ParseSource(string source, ICompileUnit compileUnit)
        {
            // Builds a part info from the first compile unit, gets a parser for it from the import
            // manager singleton and runs the parser over the whole source.
            var partInfo = new TextLadPartInfo(compileUnit);
            var textLadParser = TextLadImportManager.Instance.CreateTextLadParser(partInfo);
            var parseResult = textLadParser.ParseTextLadContent(source);
            return parseResult;
        }

        private IEnumerable<ITextLadMessage> ImportNetworks(ICompileUnitCollection compileUnits, IEnumerable<ITextLadNetwork> networks, XmlNodeList resXmlNodelist)
        {
            // Networks map to compile units by position: network i goes into compile unit i, and
            // AddEmptyCompileUnit creates that unit for every index above 0.
            var networkList = networks.ToList();
            for (int i = 0; i < networkList.Count; i++)
            {
                // This stays null if the exception is raised before the network creator assigns
                // the feedback. ClearOldErrorsIfAny is then skipped.
                IErrorFeedback errorFeedback = null;
                try
                {
                    // The unit must exist before DoImport reads compileUnits[i]; for i = 0 the
                    // existing first unit is reused.
                    this.AddEmptyCompileUnit(compileUnits, i, networkList[i].Language);
                    this.DoImport(compileUnits[i], networkList[i], resXmlNodelist, out errorFeedback);
                }
                catch (Exception ex) when (IsKnownException(ex))
                {
                    // Only the exception types listed in IsKnownException become a message. Others
                    // propagate to the caller, such as the ArgumentNullException thrown in
                    // DoImport.
                    if (errorFeedback != null)
                    {
                        this.ClearOldErrorsIfAny(compileUnits[i], errorFeedback);
                    }
                    // Import stops at the first failing network, so later networks are not
                    // processed, and the single message carries no line or position.
                    return new List<ITextLadMessage>() { GetErrorMessage(ex) };
                }
            }
            // Null signals that every network was imported without a known error.
            return null;
        }

        private bool IsKnownException(Exception ex)
        {
            // The InvalidOperationException test also matches its subclasses, for example
            // ObjectDisposedException, so those are reported as messages too.
            return ex is FLDConsistencyException ||
                   ex is FLDNetSerializationException ||
                   ex is ZIOrderFromTreeException ||
                   ex is PartException ||
                   ex is WireException ||
                   ex is TextLadDocumentException ||
                   ex is TextLadException ||
                   ex is InvalidOperationException ||
                   ex is NetException;
        }

        /// <summary>
        /// Does the import.
        /// </summary>
        /// <param name="compileUnit">The Compile Unit to import to.</param>
        /// <param name="ladNetwork">LAD network to import from.</param>
        /// <param name="resXmlNodelist">List of nodes in Resource Xml</param>
        /// <param name="errorFeedback">Error feedback.</param>
        private void DoImport(ICompileUnit compileUnit, ITextLadNetwork ladNetwork, XmlNodeList resXmlNodelist, out IErrorFeedback errorFeedback)
        {
            // Both arguments are checked before anything is changed on the compile unit.
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (ladNetwork == null)
            {
                throw new ArgumentNullException("ladNetwork");
            }
            // When MLC is not supported, the resource list is dropped, so the network creator also
            // gets null. When MLC is supported but the list is absent, the title and comment are
            // left unchanged.
            if (this.isLadMlcSupportedBlock)
            {
                if (resXmlNodelist != null)
                {
                    // Title and comment are set before the FLD network is created and written.
                    this.SetNetworkTitleComment(compileUnit, ladNetwork, resXmlNodelist);
                }
            }
            else
            {
                resXmlNodelist = null;
            }
            // The creator assigns the out feedback. Because out is passed by reference,
            // ImportNetworks sees the value even if the later write throws.
            var fldNet = CreateFLDNetwork(compileUnit, ladNetwork, resXmlNodelist, out errorFeedback);
            WriteFLDToCompileUnit(fldNet);
        }

        private IFLDNet CreateFLDNetwork(ICompileUnit compileUnit, ITextLadNetwork ladNetwork, XmlNodeList resXmlNodelist, out IErrorFeedback errorFeedback)
        {
            // The creator is resolved on each call, with the import manager acting as a service
            // provider.
            var fldNetworkCreator = ((IServiceProvider) TextLadImportManager.Instance).GetService<ITextLadFldNetworkCreator>();
            return fldNetworkCreator.CreateFLDNetwork(compileUnit, ladNetwork, resXmlNodelist, out errorFeedback);
        }

        private void WriteFLDToCompileUnit(IFLDNet fldNet)
        {
            // The writer is created for this one network, and the write happens in a separate
            // call.
            var compileUnitWriter = TextLadImportManager.Instance.CreateTextLadCompileUnitWriter(fldNet);
            compileUnitWriter.WriteFLDToCompileUnit();
        }
        private void SetNetworkTitleComment(ICompileUnit compileUnit, ITextLadNetwork ladNetwork, XmlNodeList resXmlNodelist)
        {
            var mlcMapper = compileUnit.Parent.GetWorkingContext().DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(compileUnit.Parent.GetWorkingContext(), compileUnit.Parent.CoreObject);
            foreach (var pragma in ladNetwork.Pragmas)
            {
                // Keys are lowered so any casing of S7_NetworkTitle or S7_NetworkComment matches.
                // Other keys, such as s7_language, fall to default and are ignored here.
                switch (pragma.Key.ToLowerInvariant())
                {
                    case c_NetworkTitleMlc:
                        {
                            if (TextLadNetworkCreationHelper.Instance.GetResourceString(pragma.Value, resXmlNodelist).TryGetValue(CultureInfo.CurrentCulture, out string networkTitle))
                            {
                                if (string.IsNullOrWhiteSpace(networkTitle))
                                {
                                    continue;
                                }
                                compileUnit.SetTitle(CultureInfo.CurrentCulture, networkTitle);
                                mlcMapper.SetMlcId(c_NetworkTitle, pragma.Value, compileUnit.RefID, MlcContextType.DirectlyWithValue, false);
                            }
                            else
                            {
                                // A missing text for the current culture is an error. The
                                // exception carries the culture name as a parameter, and
                                // ImportNetworks catches it and aborts the import.
                                throw new TextLadDocumentException("CultureInfoNotFoundForTheProvidedLangMessage", new List<string>() { CultureInfo.CurrentCulture.Name }, null);
                            }
                            break;
                        }
                    case c_NetworkCommentMlc:
                        {
                            if (TextLadNetworkCreationHelper.Instance.GetResourceString(pragma.Value, resXmlNodelist).TryGetValue(CultureInfo.CurrentCulture, out string networkComent))
                            {
                                // A blank comment is skipped like a blank title, here by the if
                                // instead of continue.
                                if (!string.IsNullOrWhiteSpace(networkComent))
                                {
                                    compileUnit.SetComment(CultureInfo.CurrentCulture, networkComent);
                                    mlcMapper.SetMlcId(c_NetworkComment, pragma.Value, compileUnit.RefID, MlcContextType.DirectlyWithValue, false);
                                }
                            }
                            else
                            {
                                throw new TextLadDocumentException("CultureInfoNotFoundForTheProvidedLangMessage", new List<string>() { CultureInfo.CurrentCulture.Name }, null);
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// This method is to add new empty compile unit in MC7P.
        /// </summary>
        private void AddEmptyCompileUnit(ICompileUnitCollection compileUnits, int index, string language)
        {
            // Index 0 uses the compile unit the block already has, so nothing is inserted.
            if (index == 0)
            {
                return;
            }
            // The language comes from the block of the first unit combined with the network's own
            // language text.
            var networkLanguage = DetermineNetworkLanguage(compileUnits[0].Parent, language);
            if (networkLanguage == ProgrammingLanguage.NONE)
            {
                throw new TextLadException("Network language is not defined");
            }
            // The unit is inserted at the network's index, so the collection grows by one for each
            // network, in order.
            compileUnits.InsertNewCompileUnitAt(index, networkLanguage.ToBlockHandlingLanguage());

        }

        private ProgrammingLanguage DetermineNetworkLanguage(IBlock block, string language)
        {
            var blockLanguage = GetBlockLanguage(block.CoreObject);

            // If the network names no language, the block's language is used when it is LAD,
            // HiGraph or FBD; any other block language throws.
            if (string.IsNullOrWhiteSpace(language))
            {
                ValidateLadLanguage(blockLanguage);
                return blockLanguage;
            }

            // An FBD block forces FBD whatever language the network names; for example, a network
            // stating "LAD" in an FBD block yields FBD.
            if (IsSafetyLadLanguage(blockLanguage))
            {
                return blockLanguage;
            }

            // Otherwise only "LAD", in any case, is accepted. For example, "FBD" in a LAD block
            // yields NONE, and AddEmptyCompileUnit then throws.
            return GetProgrammingLanguage(language);
        }

        private void ValidateLadLanguage(ProgrammingLanguage blockLanguage)
        {
            if (!IsLad(blockLanguage))
            {
                throw new TextLadException("Only LAD language is supported for the network");
            }
        }
        private ProgrammingLanguage GetProgrammingLanguage(string language)
        {
            return language.Equals("LAD", StringComparison.OrdinalIgnoreCase) ? ProgrammingLanguage.LAD : ProgrammingLanguage.NONE;
        }

        private ITextLadMessage GetErrorMessage(Exception exception)
        {
            // Only TextLadDocumentException carries message parameters; other exceptions get an
            // empty parameter list.
            var messages = exception as TextLadDocumentException;
            // LineNumber and Position of -1 mark a message with no source location.
            var textLadMessage = new TextLadErrorMessage
            {
                ErrorType = ErrorType.TextError,
                Message = exception.Message,
                Severity = "Error",
                LineNumber = -1,
                Position = -1
            };
            ((ITextLadMessage)textLadMessage).SetMessageParameters(messages?.MessageParameters.ToList() ?? new List<string>());
            return textLadMessage;
        }

        private void ClearOldErrorsIfAny(ICompileUnit compileUnit, IErrorFeedback errorFeedback)
        {
            // Nothing is removed when no errors were logged or when there is no active message
            // list.
            var errors = errorFeedback?.GetLoggedErrors();
            if (errors == null)
            {
                return;
            }

            var messageList = this.GetFeedbackContext(compileUnit)?.ActiveMessageList;
            if (messageList == null)
            {
                return;
            }

            this.RemoveMatchingErrors(errors, messageList);
        }

        private void RemoveMatchingErrors(IEnumerable<IErrorInfo> errors, IMessageList messageList)
        {
            // The loop runs backwards so that RemoveAt never shifts entries not yet visited; for
            // example, with three messages, removing index 2 leaves indices 0 and 1 in place.
            for (int i = messageList.Count - 1; i >= 0; i--)
            {
                var messageCell = messageList[i];
                foreach (var error in errors)
                {
                    // A message matches by plain substring: its text only has to contain the
                    // error's ElementType as a string. The break removes each message at most
                    // once.
                    if (((string)messageCell.Text).Contains(error.ElementType.ToString()))
                    {
                        messageList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        private IFeedbackContext GetFeedbackContext(ICompileUnit compileUnit)
        {
            // The cast requires the parent block to implement ITargetInfoProvider; otherwise an
            // InvalidCastException is thrown.
            return ((ITargetInfoProvider)compileUnit.Parent).PLC.Services.Feedback.DefaultContext;
        }

        private ProgrammingLanguage GetBlockLanguage(Siemens.Automation.ObjectFrame.ICoreObject coreObject)
        {
            // Converts the core object's block-handling language into the model's
            // ProgrammingLanguage.
            var lang = coreObject.GetBlockLanguage();
            return lang.ToModelLanguage();
        }

        private bool IsLad(ProgrammingLanguage language)
        {
            // HiGraph counts as LAD here, so such blocks pass ValidateLadLanguage.
            return language == ProgrammingLanguage.LAD ||
                   language == ProgrammingLanguage.HiGraph ||
                   language == ProgrammingLanguage.FBD;
        }

        private bool IsSafetyLadLanguage(ProgrammingLanguage language)
        {
            // Only FBD returns true, and DetermineNetworkLanguage then keeps the block language.
            return  language == ProgrammingLanguage.FBD;
        }

        private List<DocumentPragma> ExtractNetworkPragmas(string source)
        {
            var listNetworkPragma = new List<DocumentPragma>();
            int lineNumber = 1;
            // The input is the text of one brace block. This step keeps only the contents of any
            // nested braces as {content}; text without a '{' passes through unchanged.
            string pattern = @"[^{]*\{([^}]*)\}[^{]*";
            string result = Regex.Replace(source, pattern, "{$1}");
            // Adjacent brace groups are joined, then surrounding line breaks, spaces and braces
            // are trimmed off.
            result = Regex.Replace(result, @"}\s*{", "}{").Trim(new char[] { '\r', '\n', '{', '}', ' ' });
            // Entries are separated by ';'. For example, S7_NetworkTitle := "T1"; S7_Language :=
            // "LAD" gives two segments.
            var matches = Regex.Matches(result, "([^;]+)");
            foreach (var match in matches)
            {
                var matchedString = ((Match)match).Value.Trim();
                // A valid entry is name := "value" with a non-empty quoted value; the match need
                // not start at the beginning of the segment.
                var result1 = Regex.Match(matchedString, @"(\w+)\s*:=\s*\""([^\""]+)\""");
                var valid = result1.Success;
                // On a failed match the value ends up empty and the entry is flagged invalid.
                var value = result1.Groups[2].Success
                    ? result1.Groups[2].Value
                    : result1.Groups[3].Value;
                // Every segment adds an entry, valid or not, so ValidateNetworkPragmas can later
                // report invalid text.
                listNetworkPragma.Add(new DocumentPragma(result1.Groups[1].Value, value, lineNumber, matchedString, valid));
                if (result1.Success)
                {
                    // Text next to a valid match becomes an extra invalid entry. For example,
                    // S7_NetworkTitle := "T1" xyz yields the valid title plus " xyz", which is
                    // reported as invalid.
                    if (result1.Value.Length != matchedString.Length)
                    {
                        string restString = matchedString.Replace(result1.Value, string.Empty);
                        listNetworkPragma.Add(new DocumentPragma(string.Empty, string.Empty, lineNumber + 1, restString, false));
                    }
                }
            }

            return listNetworkPragma;
        }

        private bool ValidateForDuplicatePragmas(IEnumerable<INetworkPragma> pragmas)
        {
            var isDuplicate = false;
            var duplicatedRef = new List<INetworkPragma>();
            // Grouping ignores the casing of the attribute name, as the known-pragma check does.
            var groupedPragmaList = pragmas.GroupBy(a => a.DocumentPragma.AttributeName, StringComparer.OrdinalIgnoreCase);
            foreach (var groupedPragma in groupedPragmaList)
            {
                INetworkPragma lastRef = null;
                foreach (var networkPragma in groupedPragma)
                {
                    if (lastRef != null)
                    {
                        duplicatedRef.Add(lastRef);
                    }
                    lastRef = networkPragma;
                }

                var lastPragma = groupedPragma.Last();
                if (lastRef == null)
                {
                    duplicatedRef.Remove(lastPragma);
                }
            }

            if (duplicatedRef.Count > 0)
            {
                isDuplicate = true;
            }
            foreach (var networkPragma in duplicatedRef)
            {
                var docPragma = networkPragma.DocumentPragma;
                m_ListOfErrorNetworkPragmaMessages.Add(this.GetTextLadErrorMessage(TextLadDocumentImporter.c_DuplicateNetworkPragma + docPragma.ContentString));
            }
            // True when at least one duplicate was found.
            return isDuplicate;
        }

        private IEnumerable<INetworkPragma> ValidateNetworkPragmas(List<DocumentPragma> networkPragmas, XmlNodeList resXmlNodelist)
        {
            bool isNetworkPragmaValid = true;
            var networkpragmaList = new List<NetworkPragma>();
            foreach (var docPragma in networkPragmas)
            {
                // Entries that failed the syntax check are reported with their raw text and left
                // out of the result.
                if (!docPragma.IsValid)
                {
                    m_ListOfErrorNetworkPragmaMessages.Add(this.GetTextLadErrorMessage(TextLadDocumentImporter.c_DefinedPragma + docPragma.ContentString + TextLadDocumentImporter.c_InvalidNetworkPragma));
                    continue;
                }
                isNetworkPragmaValid = true;
                var networkPragmaValue = docPragma.AttributeValue;
                var networkPragma = docPragma.AttributeName;
                var textPragma = networkPragma.ToLowerInvariant();
                switch (textPragma)
                {
                    case TextLadDocumentImporter.c_NetworkCommentMlc:
                    case TextLadDocumentImporter.c_NetworkTitleMlc:
                    case "s7_language":
                        break;
                    default:
                        m_ListOfErrorNetworkPragmaMessages.Add(this.GetTextLadErrorMessage(TextLadDocumentImporter.c_DefinedPragma + docPragma.ContentString + TextLadDocumentImporter.c_UnknownNetworkPragma));
                        isNetworkPragmaValid = false;
                        break;
                }

                if (isNetworkPragmaValid)
                {
                    networkpragmaList.Add(new NetworkPragma(docPragma, networkPragma, networkPragmaValue));
                }
            }
            return networkpragmaList;
        }

        private List<string> ExtractAllNetworkPragmas(string source)
        {
            var allNetworkPragmas = new List<string>();
            // Removes each NETWORK...END_NETWORK span, matched case-sensitively and lazily up to
            // the nearest END_NETWORK, so only braces outside network bodies are collected.
            var regEx = @"NETWORK[\s\S]*?END_NETWORK";
            var networkString = Regex.Replace(source, regEx, string.Empty);
            // Singleline lets a brace block span several lines, and the lazy match ends at the
            // first '}'. For example, { S7_NetworkTitle := "T1" } NETWORK ... END_NETWORK yields
            // one string, S7_NetworkTitle := "T1".
            var matches = Regex.Matches(networkString, "\\{(.*?)\\}", RegexOptions.Singleline);
            foreach (var match in matches)
            {
                var pragma = ((Match)match).Groups[1].Value.Trim();
                allNetworkPragmas.Add(pragma);
            }
            return allNetworkPragmas;
        }

        private ITextLadMessage GetTextLadErrorMessage(string message)
        {
            return new TextLadErrorMessage
            {
                ErrorType = ErrorType.TextError,
                Message = message,
                Severity = "Error",
                LineNumber = -1,
                Position = -1
            };
        }
    }
}
