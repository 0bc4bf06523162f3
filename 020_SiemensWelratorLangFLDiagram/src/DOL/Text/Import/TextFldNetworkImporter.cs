/*
 * Imports text LAD or FBD network content into a compile unit and returns messages instead of
 * throwing for known failures. Content without the NETWORK keyword is ignored. For FBD, content
 * made only of empty rungs needs no work, and a RUNG line with stray text directly before END_RUNG
 * is rejected. Parsing and import run while the ident manager is registered in checker mode. Any
 * parse message ends the import; otherwise each parsed network is built and written in turn, and
 * the first known exception stops the loop, clears its logged feedback errors and becomes a single
 * error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import
{
    /// <summary>
    /// The class imports a TEXT FLD network
    /// </summary>
    internal class TextFldNetworkImporter : ITextFldNetworkImporter
    {
        private readonly IIECPLObject m_IecplObject;
        /// <summary>
        /// Compared case-insensitively with "FBD"; any other value selects the LAD parser.
        /// </summary>
        private readonly string m_Language;

        /// <summary>
        /// Construct a new TextFldNetworkImporter instance
        /// </summary>
        /// <exception cref="ArgumentNullException">Exception is thrown if IIECPLObject is null.</exception>
        /// <param name="iecplObject">The interface to the object the network will be added to.</param>
        /// <param name="language">The network language.</param>
        public TextFldNetworkImporter(IIECPLObject iecplObject, string language)
        {
            m_IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));

            if (language == null)
            {
                throw new ArgumentNullException(nameof(language));
            }

            m_Language = language;
        }

        /// <inheritdoc/>
        public IEnumerable<ITextFldMessage> ImportNetwork(string content, ICompileUnit currentCompileUnit, MultiLingualTexts multiLingualText)
        {
            // ValidateContent returns true for null, empty or keyword-free content, and that ends
            // the import with no messages and no parsing.
            if (ValidateContent(content))
            {
                return Enumerable.Empty<ITextFldMessage>();
            }

            // The registration is disposed when the block exits, so it covers the empty-rung
            // checks, the parsing and the writing of every network, early returns included.
            using (((IIdentManager)m_IecplObject.IdentManager).Register(IdentManagerRegisterMode.Checker))
            {
                if (IsFbd())
                {
                    // Only FBD content is checked for empty rungs; LAD content goes straight to
                    // the parser.
                    if (IsEmptyRung(content))
                    {
                        return Enumerable.Empty<ITextFldMessage>();
                    }
                    string invalidEmptyRungMessage = ValidateEmptyRung(content);
                    // ValidateEmptyRung returns an empty string when no bad rung is found, so only
                    // non-empty text becomes an error. Line and position are -1 because the check
                    // works on raw lines, not on parser positions.
                    if (invalidEmptyRungMessage != null && !string.IsNullOrEmpty(invalidEmptyRungMessage))
                    {
                        return new List<ITextFldMessage>()
                        {
                            new TextFldErrorMessage()
                            {
                                ErrorType = ErrorType.INTERNAL,
                                Message = invalidEmptyRungMessage,
                                Severity = "Error",
                                LineNumber = -1,
                                Position = -1
                            }
                        };
                    }
                }

                ITextFldParseResult result = ParseContent(content, currentCompileUnit);

                // Any parse message stops the import, and none of the parsed networks is written.
                if (result.Messages.Any())
                {
                    return result.Messages;
                }

                return ImportNetwork(currentCompileUnit, result.TextFldNetworks, multiLingualText);
            }
        }

        /// <summary>
        /// Networks are built and written one at a time, so when a later network fails, the ones
        /// before it have already been written to the compile unit. Only exceptions matched by
        /// IsKnownException become a message; any other exception reaches the caller.
        /// </summary>
        private IEnumerable<ITextFldMessage> ImportNetwork(ICompileUnit compileUnit, IEnumerable<ITextFldNetwork> networks, MultiLingualTexts multiLingualText)
        {
            List<ITextFldNetwork> networkList = networks.ToList();
            for (int i = 0; i < networkList.Count; i++)
            {
                IErrorFeedback errorFeedback = null;
                try
                {
                    DoImport(compileUnit, networkList[i], multiLingualText, out errorFeedback);
                }
                catch (Exception ex) when (IsKnownException(ex))
                {
                    // errorFeedback is the out value of DoImport; if the exception came before it
                    // was assigned, it is still null and ClearOldErrorsIfAny does nothing.
                    ClearOldErrorsIfAny(compileUnit, errorFeedback);
                    return new List<ITextFldMessage>() { GetErrorMessage(ex) };
                }
            }

            return Enumerable.Empty<ITextFldMessage>();
        }

        private void DoImport(ICompileUnit compileUnit, ITextFldNetwork fldNetwork, MultiLingualTexts multiLingualText, out IErrorFeedback errorFeedback)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            if (fldNetwork == null)
            {
                throw new ArgumentNullException(nameof(fldNetwork));
            }

            // The creator fills errorFeedback, which the caller reads only when a known exception
            // is caught.
            IFLDNet fldNet = CreateFLDNetwork(compileUnit, fldNetwork, multiLingualText, out errorFeedback);

            WriteFLDToCompileUnit(fldNet);
        }

        private IFLDNet CreateFLDNetwork(ICompileUnit compileUnit, ITextFldNetwork ladNetwork, MultiLingualTexts multiLingualText, out IErrorFeedback errorFeedback)
        {
            ITextFldNetworkCreator networkCreator = TextFldImportManager.Instance.GetService<ITextFldNetworkCreator>();
            return networkCreator.CreateFLDNetwork(compileUnit, ladNetwork, multiLingualText, out errorFeedback);
        }

        private void WriteFLDToCompileUnit(IFLDNet fldNet)
        {
            TextFldImportManager.Instance.CreateTextFldCompileUnitWriter(fldNet).WriteFLDToCompileUnit();
        }

        private ITextFldParseResult ParseContent(string content, ICompileUnit compileUnit)
        {
            TextFldFeatureHelper textFldFeatureHelper = new TextFldFeatureHelper(compileUnit);

            // A new TextFldFeatureHelper for the compile unit is made for each parse, and the
            // language picks the parser.
            return IsFbd() ? ParseFbdContent(content, textFldFeatureHelper) : ParseLadContent(content, textFldFeatureHelper);
        }

        private ITextFldParseResult ParseFbdContent(string content, TextFldFeatureHelper textFldFeatureHelper)
        {
            return TextFldImportManager.Instance.CreateTextFbdParser(textFldFeatureHelper).ParseTextFbdContent(content);
        }

        private ITextFldParseResult ParseLadContent(string content, TextFldFeatureHelper textFldFeatureHelper)
        {
            return TextFldImportManager.Instance.CreateTextLadParser(textFldFeatureHelper).ParseTextLadContent(content);
        }

        private bool ValidateContent(string content)
        {
            string networkKeyWord = "NETWORK";

            // True means the content is skipped. For example, "network 1" counts as containing the
            // keyword because the search ignores case.
            bool isValid = string.IsNullOrEmpty(content) || content.IndexOf(networkKeyWord, StringComparison.OrdinalIgnoreCase) < 0;

            return isValid;
        }

        private bool IsFbd() => m_Language.Equals("FBD", StringComparison.OrdinalIgnoreCase);

        private bool IsKnownException(Exception ex)
        {
            // Each check uses is, so types derived from these, for example from
            // InvalidOperationException, are caught as well.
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
        /// Removes entries from the PLC's active message list that match errors logged during the
        /// failed import, so they do not appear beside the returned message. Returns without change
        /// when there is no feedback, no logged errors or no active list.
        /// </summary>
        private void ClearOldErrorsIfAny(ICompileUnit compileUnit, IErrorFeedback errorFeedback)
        {
            IEnumerable<IErrorInfo> errors = errorFeedback?.GetLoggedErrors();
            if (errors == null) return;

            IMessageList messageList = GetFeedbackContext(compileUnit)?.ActiveMessageList;
            if (messageList == null) return;

            RemoveMatchingErrors(errors, messageList);
        }

        private void RemoveMatchingErrors(IEnumerable<IErrorInfo> errors, IMessageList messageList)
        {
            // The loop walks backwards so that RemoveAt does not shift entries not yet visited,
            // and the break removes each index at most once. A cell is removed when its text
            // contains an error's element type name as a substring.
            for (int i = messageList.Count - 1; i >= 0; i--)
            {
                IMessageCell messageCell = messageList[i];
                foreach (IErrorInfo errorInfo in errors)
                {
                    if (((string)messageCell.Text).Contains(errorInfo.ElementType.ToString()))
                    {
                        messageList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        private IFeedbackContext GetFeedbackContext(ICompileUnit compileUnit)
        {
            return ((ITargetInfoProvider)compileUnit.Parent).PLC.Services.Feedback.DefaultContext;
        }

        private ITextFldMessage GetErrorMessage(Exception exception)
        {
            // Only a TextLadDocumentException supplies message parameters, such as the culture
            // name from CallPartsCreator; other exceptions get an empty list.
            TextFldErrorMessage errorMessage = new TextFldErrorMessage()
            {
                ErrorType = ErrorType.INTERNAL,
                Message = exception.Message,
                Severity = "Error",
                LineNumber = -1,
                Position = -1
            };

            ((ITextFldMessage)errorMessage).SetMessageParameters((exception as TextLadDocumentException)?.MessageParameters.ToList() ?? new List<string>());
            return errorMessage;
        }

        private bool IsEmptyRung(string networkContent)
        {
            // Tabs are removed and empty lines dropped so that indentation and blank lines do not
            // break the pattern. For example, NETWORK 1, RUNG, END_RUNG, NETWORK 2, RUNG, END_RUNG
            // gives two empty rungs for two NETWORK lines and returns true. One content line
            // between the second RUNG and its END_RUNG makes the result false.
            networkContent = networkContent.Replace("\t", "");
            var lines = networkContent.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            // Needs three consecutive lines, so content with fewer than three non-empty lines is
            // never an empty rung. The content counts as empty only when every network is one.
            int emptyRungCount = 0;
            for (int i = 0; i < lines.Length - 2; i++)
            {
                if (lines[i].Trim().StartsWith("NETWORK", StringComparison.OrdinalIgnoreCase) &&
                    lines[i + 1].Trim().Equals("RUNG", StringComparison.OrdinalIgnoreCase) &&
                    lines[i + 2].Trim().StartsWith("END_RUNG", StringComparison.OrdinalIgnoreCase))
                {
                    emptyRungCount++;
                }
            }

            return emptyRungCount > 0 &&
                emptyRungCount == lines.Count(line => line.Trim().StartsWith("NETWORK", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns an error text for the first RUNG line that carries extra text and is directly
        /// followed by END_RUNG, otherwise an empty string. A bare RUNG and a RUNG WIRE# line are
        /// allowed, so "RUNG WIRE#a" then "END_RUNG" passes, while "RUNG foo" then "END_RUNG" is
        /// reported. Whitespace-only lines are dropped first so that they cannot separate the pair.
        /// </summary>
        private string ValidateEmptyRung(string networkContent)
        {
            networkContent = networkContent.Replace("\t", "");
            var lines = networkContent.Split(new[] { '\r', '\n' }, StringSplitOptions.None).Where(line => !string.IsNullOrWhiteSpace(line)).ToArray();

            for (int i = 0; i < lines.Length - 1; i++)
            {
                string currentLine = lines[i].Trim();

                if (currentLine.StartsWith("RUNG", StringComparison.OrdinalIgnoreCase) &&
                    lines[i + 1].Trim().StartsWith("END_RUNG", StringComparison.OrdinalIgnoreCase) &&
                    !currentLine.Equals("RUNG", StringComparison.OrdinalIgnoreCase) &&
                    !Regex.IsMatch(currentLine, @"^RUNG\s+WIRE#", RegexOptions.IgnoreCase))
                {
                    return "Empty rung with invalid content followed by RUNG syntax : '" + currentLine + "'";
                }
            }

            return string.Empty;
        }
    }
}
