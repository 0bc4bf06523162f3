using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.DotNet.Collections;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    /// <summary>
    /// Validates the Member Pragmas
    /// </summary>
    internal class MemberPragmaValidator : IMemberPragmaValidator
    {
        /// <summary>
        /// Receives the error messages of both methods; the constructor stores it as given, without
        /// checking it.
        /// </summary>
        private readonly DocumentFeedbackLogger m_FeedbackLogger;

        /// <summary>
        /// Validator Constructor
        /// </summary>
        public MemberPragmaValidator(DocumentFeedbackLogger feedbackLogger)
        {
            m_FeedbackLogger = feedbackLogger;
        }

        #region Public Methods
        /// <inheritdoc/>
        public IEnumerable<IBlockDocumentPragma> ValidateMemberPragmas(IEnumerable<DocumentPragma> pragmasToImport)
        {
            List<IBlockDocumentPragma> blockDocumentPragmas = new List<IBlockDocumentPragma>();
            foreach (DocumentPragma pragma in pragmasToImport)
            {
                if(!pragma.IsValid) 
                {
                    m_FeedbackLogger.LogError("InvalidPragmaMessage", new []{pragma.ContentString}, pragma.LineNumber);
                    continue;
                }

                // Stays true for every known name, including ones whose value is rejected; only
                // the default branch clears it.
                bool isPragmaValid = true;
                string attributeName = pragma.AttributeName;
                string attributeValue = pragma.AttributeValue;
                // Starts as true so that a known name whose value check fails is still kept but
                // flagged; each branch clears it only after the value passes.
                bool hasSementicWarning = true;
                string finalAttributeName = string.Empty;
                string finalAttributeValue = string.Empty;
                // The name is matched in any casing by lowering it, and each branch writes back
                // one canonical spelling of it as the final name.
                switch (attributeName.ToLowerInvariant())
                {
                    case "s7_setpoint":
                        // bool.TryParse accepts true or false in any casing, and the value is
                        // rewritten through bool.ToString, so "TRUE" is stored as "True". Any
                        // other text leaves the warning set.
                        if (!bool.TryParse(attributeValue, out bool valueSetpoint))
                        {
                            break;
                        }
                        hasSementicWarning = false;
                        finalAttributeName = "S7_Setpoint";
                        finalAttributeValue = valueSetpoint.ToString();
                        break;

                    case "s7_access":
                        // Accepts only a whole value of readonly := external, with optional
                        // whitespace around := and any casing; the stored value keeps the original
                        // text, unlike the boolean branches.
                        string s7AccessPattern = @"^readonly\s*:=\s*external$";
                        string s7AccessMatch = Regex.Match(attributeValue.ToLowerInvariant(), s7AccessPattern, RegexOptions.IgnoreCase).ToString();
                        if(string.IsNullOrEmpty(s7AccessMatch))
                        {
                            break;
                        }
                        hasSementicWarning = false;
                        finalAttributeName = "S7_Access";
                        finalAttributeValue = attributeValue.ToString();
                        break;

                    case "s7_visibility":
                        // Has the same shape as the access check, with one of three keywords
                        // before := external. For example, "Hidden := External" passes and is
                        // stored as written.
                        string s7VisibilityPattern = @"^(listed|unlisted|hidden)\s*:=\s*external$";
                        string s7VisibilityMatch = Regex.Match(attributeValue.ToLowerInvariant(), s7VisibilityPattern, RegexOptions.IgnoreCase).ToString();
                        if (string.IsNullOrEmpty(s7VisibilityMatch))
                        {
                            break;
                        }
                        hasSementicWarning = false;
                        finalAttributeName = "S7_Visibility";
                        finalAttributeValue = attributeValue.ToString();
                        break;
                    
                    case "cfc_visible":
                        if (!bool.TryParse(attributeValue, out bool cfcVisibleValue))
                        {
                            break;
                        }
                        hasSementicWarning = false;
                        finalAttributeName = "CFC_Visible";
                        finalAttributeValue = cfcVisibleValue.ToString();
                        break;

                    case "cfc_interconnectable":
                        if (!bool.TryParse(attributeValue, out bool cfcIntValue))
                        {
                            break;
                        }
                        hasSementicWarning = false;
                        finalAttributeName = "CFC_Interconnectable";
                        finalAttributeValue = cfcIntValue.ToString();
                        break;
                    
                     case "cfc_fortest":
                        if (!bool.TryParse(attributeValue, out bool cfcFTValue))
                        {
                            break;
                        }
                        hasSementicWarning = false;
                        finalAttributeName = "CFC_ForTest";
                        finalAttributeValue = cfcFTValue.ToString();
                        break;
                    
                    case "cfc_enabletagreadback":
                        if (!bool.TryParse(attributeValue, out bool cfcValue))
                        {
                            break;
                        }
                        hasSementicWarning = false;
                        finalAttributeName = "CFC_EnableTagReadback";
                        finalAttributeValue = cfcValue.ToString();
                        break;
                    
                    case "cfc_configurable":
                        if (!bool.TryParse(attributeValue, out bool cfcConfigValue))
                        {
                            break;
                        }
                        hasSementicWarning = false;
                        finalAttributeName = "CFC_Configurable";
                        finalAttributeValue = cfcConfigValue.ToString();
                        break;
                    // These names are accepted without any value check and without a final name or
                    // value, so they never raise a semantic warning.
                    case "cfc_highlimit":
                    case "cfc_enumerationtexts":
                    case "cfc_engineeringunit":
                    case "cfc_lowlimit":
                    case "s7_mlc":
                    case "instructionname":
                    case "libversion":
                        hasSementicWarning = false;
                        break;
                    default:
                        // Unknown names are logged and not passed on, so they take no part in the
                        // duplicate check.
                        m_FeedbackLogger.LogError("UnknownPragmaMessage", new[] { pragma.ContentString }, pragma.LineNumber);
                        isPragmaValid = false;
                        break;
                }

                if (isPragmaValid) 
                {
                    blockDocumentPragmas.Add(new BlockDocumentPragma(pragma, hasSementicWarning, finalAttributeName, finalAttributeValue));
                }
            }
            return blockDocumentPragmas;
        }

        /// <inheritdoc/>
        public bool ValidateForDuplicatePragmas(IEnumerable<IBlockDocumentPragma> blockDocumentPragmas)
        {
            bool hasDuplicatePragmas = false;
            List<IBlockDocumentPragma> duplicatePragmas = new List<IBlockDocumentPragma>();

            // Grouping ignores the casing of the attribute name, so names that differ only in casing
            // fall into the same group.
            var groupbyList = blockDocumentPragmas.GroupBy(pragma => pragma.DocumentPragma.AttributeName, StringComparer.OrdinalIgnoreCase);

            foreach (var grp in groupbyList)
            {
                IBlockDocumentPragma blockPragma = null;

                foreach (var pragma in grp)
                {
                    if (pragma.HasSemanticWarning)
                    {
                        duplicatePragmas.Add(pragma);
                        continue;
                    }
                    if (blockPragma != null) //This is for duplicate occurrence added to duplicate list
                    {
                        duplicatePragmas.Add(blockPragma);
                    }
                    blockPragma = pragma;
                }

                IBlockDocumentPragma docPragmaToVerify = grp.Last();
                if (blockPragma == null)//All pragmas of the group have semantic warnings
                {
                    //Avoids adding same pragam to duplicate list, if same entires of pragmas are present 
                    //Remove the received pragma in the duplicate list and keep the last one
                    duplicatePragmas.Remove(docPragmaToVerify);
                    blockPragma = docPragmaToVerify;
                }
                if (blockPragma.HasSemanticWarning) //All pragmas in the group are with semantic issues
                {
                    DocumentPragma documentPragma = blockPragma.DocumentPragma;
                    // The arguments here are value then name, while the duplicate message below
                    // passes name then value.
                    m_FeedbackLogger.LogError("SemanticWarningMessage", new[] { documentPragma.AttributeValue, documentPragma.AttributeName }, documentPragma.LineNumber);
                }
            }

            if (duplicatePragmas.Count > 0)
            {
                hasDuplicatePragmas = true;
            }
            // Duplicate messages are logged after all semantic warnings, in group order.
            foreach(IBlockDocumentPragma pragma in duplicatePragmas)
            {
                DocumentPragma documentPragma = pragma.DocumentPragma;
                m_FeedbackLogger.LogError("ImportErrorDuplicatePragmaMessage", new[] { documentPragma.AttributeName, documentPragma.AttributeValue}, documentPragma.LineNumber);
            }

            return hasDuplicatePragmas;
        }
        #endregion Public Methods
    }
}
