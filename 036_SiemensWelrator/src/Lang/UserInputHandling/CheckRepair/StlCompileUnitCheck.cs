/*
 * Checks the XML of an STL compile unit against the single-line rule set and rewrites comment text
 * in repair mode. CheckCompileUnit loads the document, then runs the token, user-token,
 * block-comment and line-comment checks in that order and ORs their flags. The document is
 * assigned back only when something was repaired. The two comment checks run whatever the Check
 * bit and can sanitize the DispName attribute; the token checks need the Check bit and only log
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using XmlNode = System.Xml.XmlNode;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    /// <summary>
    /// Does the checks within stl compile units
    /// </summary>
    internal class StlCompileUnitCheck : ICompileUnitCheck
    {
        /// <summary>
        /// Same dependencies as the BRIVOBEX checker: logger, mode, model and XML helpers, plus a
        /// name lookup for repair logs.
        /// </summary>
        internal interface IServices
        {
            IInvalidCharsLogger Logger { get; }

            Mode Mode { get; }

            IModelHelper ModelHelper { get; }

            IXmlHelper XmlHelper { get; }

            string GetName(IIECPLObject iecplObject);
        }

        private readonly IServices m_Services;

        public StlCompileUnitCheck(IServices services)
        {
            // Rejecting null here lets every later member use m_Services unchecked.
            if (services == null)
                throw new ArgumentNullException("services");
            m_Services = services;
        }

        public IEnumerable<ProgrammingLanguage> Languages
        {
            // Builds a new array on each read; only STL units are handled.
            get { return new[] { ProgrammingLanguage.STL }; }
        }

        public CheckResult CheckCompileUnit(ICompileUnit compileUnit)
        {
            // Flags from all checks are ORed, so both ErrorFound and ErrorRepaired may be set.
            var checkResult = CheckResult.None;
            // Empty units are skipped and return None.
            if (!compileUnit.IsEmpty)
            {
                XmlDocument xmlDoc;
                // An XmlException while loading ends the check for this unit with ErrorFound.
                try
                {
                    xmlDoc = compileUnit.XmlDocument;
                }
                catch (XmlException e)
                {
                    // The compile unit number is resolved here so the load failure can be located.
                    // The BRIVOBEX path logs only the RefId.
                    var nr = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
                    m_Services.Logger.LogXmlError(String.Format("Loading xml of compile unit #{0} (RefId: {1}) threw exception: \"{2}\"",
                                                  nr, compileUnit.RefID, e.Message));
                    return CheckResult.ErrorFound;
                }

                var compileUnitRefId = compileUnit.RefID;

                // Read after the XML loads, and once for all four checks of the unit.
                var mode = m_Services.Mode;

                // All checks work on the one in-memory document, so repairs from the comment
                // checks build up in xmlDoc.
                checkResult |= CheckTokens(xmlDoc, compileUnit.CoreObject, compileUnitRefId, mode);

                checkResult |= CheckUserTokens(xmlDoc, compileUnit.CoreObject, compileUnitRefId, mode);

                checkResult |= CheckBlockComments(xmlDoc, compileUnit, compileUnitRefId, mode);

                checkResult |= CheckLineComments(xmlDoc, compileUnit, compileUnitRefId, mode);


                // True if any check reported a repair; unrepaired findings alone leave the unit's
                // XML unassigned.
                if ((checkResult & CheckResult.ErrorRepaired) != 0)
                {
                    compileUnit.XmlDocument = xmlDoc;
                }
            }
            return checkResult;
        }

        /// <summary>
        /// Checks the DispName attribute of every LC element; the handler returns one flag per
        /// failing node, and CheckNodes ORs them.
        /// </summary>
        private CheckResult CheckLineComments(XmlDocument xmlDocument, ICompileUnit compileUnit, int compileUnitRefId, Mode mode)
        {
            var lineCommmentNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "LC");
            return m_Services.XmlHelper.CheckNodes(lineCommmentNodes, "DispName",
                                                 s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                 (node, value, ixError) =>
                                                 {
                                                     // Looked up only for a failing node, once per such
                                                     // node.
                                                     var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
                                                     // The same repair conditions apply as for BRIVOBEX:
                                                     // repair mode, a writable parent block and node
                                                     // attributes present.
                                                     if ((mode & Mode.Repair) != 0 && m_Services.ModelHelper.IsWritable(compileUnit.Parent) && node.Attributes != null)
                                                     {
                                                         // Overwrites DispName in the in-memory document with
                                                         // the sanitized text.
                                                         node.Attributes["DispName"].Value = StringSanitizer.Sanitize(value, RuleSet.SingleLineText);
                                                         // The repair log also records the parent block's
                                                         // name; the warning below does not.
                                                         m_Services.Logger.LogRepair(value, ixError, "line comment", 
                                                             String.Format("compile unit #{0}(STL) (RefId: {1})", compileUnitNumber, compileUnitRefId), m_Services.GetName(compileUnit.Parent));
                                                         return CheckResult.ErrorRepaired;
                                                     }
                                                     
                                                     // Reached without the Repair bit, when the parent
                                                     // block is not writable, or when the node has no
                                                     // attributes.
                                                     m_Services.Logger.LogWarning(value, ixError, "line comment", 
                                                         String.Format("compile unit #{0}(STL) (RefId: {1})", compileUnitNumber, compileUnitRefId));
                                                     return CheckResult.ErrorFound;
                                                 });
        }

        /// <summary>
        /// Same flow as CheckLineComments, applied to the DispName attribute of BC elements.
        /// </summary>
        private CheckResult CheckBlockComments(XmlDocument xmlDocument, ICompileUnit compileUnit, int compileUnitRefId, Mode mode)
        {
            var lineCommmentNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "BC");
            return m_Services.XmlHelper.CheckNodes(lineCommmentNodes, "DispName",
                                                 s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                 (node, value, ixError) =>
                                                 {
                                                     var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
                                                     if ((mode & Mode.Repair) != 0 && m_Services.ModelHelper.IsWritable(compileUnit.Parent) && node.Attributes != null)
                                                     {
                                                         node.Attributes["DispName"].Value = StringSanitizer.Sanitize(value, RuleSet.SingleLineText);
                                                         m_Services.Logger.LogRepair(value, ixError, "block comment", 
                                                             String.Format("compile unit #{0}(STL) (RefId: {1})", compileUnitNumber, compileUnitRefId), m_Services.GetName(compileUnit.Parent));
                                                         return CheckResult.ErrorRepaired;
                                                     }

                                                     m_Services.Logger.LogWarning(value, ixError, "block comment",
                                                         String.Format("compile unit #{0}(STL) (RefId: {1})", compileUnitNumber, compileUnitRefId));
                                                     return CheckResult.ErrorFound;
                                                 });
        }

        /// <summary>
        /// Report-only check of the DispName attribute of UserToken elements; without the Check bit
        /// it returns None at once.
        /// </summary>
        private CheckResult CheckUserTokens(XmlDocument xmlDocument, ICoreObject compileUnit, int compileUnitRefId, Mode mode)
        {
            var checkResult = CheckResult.None;
            if ((mode & Mode.Check) == 0)
            {
                return checkResult;
            }
            // GetNodes matches by local name, so UserToken elements in any namespace and at any
            // depth are found.
            var userTokenNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "UserToken");
            checkResult |= m_Services.XmlHelper.CheckNodes(userTokenNodes, "DispName",
                                                         s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                         (node, value, ixError) =>
                                                         {
                                                             // The message names only the compile unit, not the
                                                             // node, so several failing user tokens log the same
                                                             // location.
                                                             var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit);
                                                             m_Services.Logger.LogWarning(value, ixError, "user token",
                                                                 String.Format("compile unit #{0}(STL) (RefId: {1})", compileUnitNumber, compileUnitRefId));
                                                             return CheckResult.ErrorFound;
                                                         });
            return checkResult;
        }

        /// <summary>
        /// Report-only check of the DispName attribute of Token elements, gated on the Check bit
        /// like CheckUserTokens.
        /// </summary>
        private CheckResult CheckTokens(XmlDocument xmlDocument, ICoreObject compileUnit, int compileUnitRefId, Mode mode)
        {
            var checkResult = CheckResult.None;
            if ((mode & Mode.Check) == 0)
            {
                return checkResult;
            }
            // The match is exact on the local name, so only Token elements are selected; UserToken
            // elements have their own check.
            var userTokenNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "Token");
            checkResult |= m_Services.XmlHelper.CheckNodes(userTokenNodes, "DispName",
                                                         s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                         (node, value, ixError) =>
                                                         {
                                                             var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit);
                                                             m_Services.Logger.LogWarning(value, ixError, "token",
                                                                 String.Format("compile unit #{0}(STL) (RefId: {1})", compileUnitNumber, compileUnitRefId));
                                                             return CheckResult.ErrorFound;
                                                         });
            return checkResult;
        }
    }
}
