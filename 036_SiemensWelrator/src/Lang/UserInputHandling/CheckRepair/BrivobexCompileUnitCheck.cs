/*
 * Checks the XML of a BRIVOBEX compile unit for text that breaks the single-line rule set, and in
 * repair mode rewrites comment text in place. CheckCompileUnit loads the document once, runs seven
 * checks on it in a fixed order and ORs their flags together. The line and block comment checks
 * can repair when the Repair bit is set and the parent block is writable; the other five run only
 * with the Check bit and only log warnings. Node lookup and attribute scanning go through the
 * injected XmlHelper, location numbers through ModelHelper, and messages through the logger.
 */
using System.Collections.Generic;
using System.Xml;
using XmlNode = System.Xml.XmlNode;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    /// <summary>
    /// Does the checks within brivobex compile units
    /// </summary>
    internal class BrivobexCompileUnitCheck : ICompileUnitCheck
    {
        /// <summary>
        /// The caller supplies these dependencies, so the checker gets its mode, logger and helpers
        /// without creating them.
        /// </summary>
        internal interface IServices
        {
            /// <summary>
            /// Supplies the parent block's name for the repair log entries.
            /// </summary>
            string GetName(IIECPLObject iecplObject);

            /// <summary>
            /// Mode is a flag set: Check enables the report-only checks, and Repair allows the
            /// comment checks to rewrite text.
            /// </summary>
            Mode Mode { get; }

            IInvalidCharsLogger Logger { get; }

            /// <summary>
            /// Finds the compile unit's number and decides whether its parent block may be changed.
            /// </summary>
            IModelHelper ModelHelper { get; }

            /// <summary>
            /// Finds nodes by element or attribute name and runs the check-and-handle loop over
            /// them.
            /// </summary>
            IXmlHelper XmlHelper { get; }
        }

        private readonly IServices m_Services;

        public BrivobexCompileUnitCheck(IServices services)
        {
            // A null services object is rejected at construction, so later members can use
            // m_Services without checking it.
            if (services == null) throw new ArgumentNullException("services");
            m_Services = services;
        }

        public IEnumerable<ProgrammingLanguage> Languages 
        { 
            // Builds a new array on each read; this checker handles BRIVOBEX units only.
            get { return new[] { ProgrammingLanguage.BRIVOBEX }; }
        }

        /// <summary>
        /// Runs all BRIVOBEX checks over the compile unit's XML. The document is written back only if at
        /// least one repair happened, so pure findings leave the unit untouched.
        /// </summary>
        public CheckResult CheckCompileUnit(ICompileUnit compileUnit)
        {
            // CheckResult values are combined as bit flags, so the result can carry ErrorFound and
            // ErrorRepaired at once.
            var checkResult = CheckResult.None;
	        
            // Read once, so every check of this unit sees the same mode.
            var mode = m_Services.Mode;
            // An empty compile unit is skipped and reports None.
            if (!compileUnit.IsEmpty)
            {
                XmlDocument xmlDoc;
                // Reading XmlDocument can throw XmlException; the failure is logged with the
                // RefId, and the unit counts as ErrorFound without any check running.
                try
                {
                    xmlDoc = compileUnit.XmlDocument;
                }
                catch (XmlException e)
                {
                    m_Services.Logger.LogXmlError(String.Format("Loading xml of compile unit with RefId:{0} threw exception \"{1}\"", 
                                                 compileUnit.RefID, e.Message));
                    return CheckResult.ErrorFound;
                }

                var compileUnitRefId = compileUnit.RefID;
                // Every check scans the same in-memory document, so repairs made by the two
                // comment checks are present in xmlDoc when it is assigned back.
                checkResult |= CheckLineComments(xmlDoc, compileUnit, compileUnitRefId, mode);
                checkResult |= CheckBlockComments(xmlDoc, compileUnit, compileUnitRefId, mode);
                checkResult |= CheckSymbolsOfLiteralConstants(xmlDoc, compileUnit.CoreObject, compileUnitRefId, mode);
                checkResult |= CheckConstNodesOfLiteralConstants(xmlDoc, compileUnit.CoreObject, compileUnitRefId, mode);
                checkResult |= CheckTextOfSymVas(xmlDoc, compileUnit.CoreObject, compileUnitRefId, mode);
                checkResult |= CheckOriginalUserInputs(xmlDoc, compileUnit.CoreObject, compileUnitRefId, mode);
                checkResult |= CheckETokens(xmlDoc, compileUnit.CoreObject, compileUnitRefId, mode);
                // Bitwise test: true if any check set ErrorRepaired, even if other checks also
                // found unrepaired errors.
                if ((checkResult & CheckResult.ErrorRepaired) != 0)
                {
                    compileUnit.XmlDocument = xmlDoc;
                }
            }
            return checkResult;
        }

        /// <summary>
        /// Scans the TE attribute of every LC element. The handler runs once per failing node and
        /// returns that node's flag, which CheckNodes ORs into the result. This check is not gated
        /// on the Check bit.
        /// </summary>
        private CheckResult CheckLineComments(XmlNode xmlDocument, ICompileUnit compileUnit, int compileUnitRefId, Mode mode)
        {
            // GetNodes matches by local name at any depth, so LC elements in any namespace are
            // included.
            var lineCommmentNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "LC");
            return m_Services.XmlHelper.CheckNodes(lineCommmentNodes, "TE", 
                                                 s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                 (node, value, ixError) =>
                                                 {
                                                     // Resolved only when a node fails, which costs one
                                                     // lookup of the parent's sources per failing node.
                                                     var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
                                                     // Repair needs the Repair bit, a writable parent
                                                     // block and a node with attributes; otherwise the
                                                     // finding is only logged as a warning.
                                                     if ((mode & Mode.Repair) != 0 && m_Services.ModelHelper.IsWritable(compileUnit.Parent) && node.Attributes != null)
                                                     {
                                                         // Sanitizes with the same rule set the check used
                                                         // and overwrites the attribute in the in-memory
                                                         // document.
                                                         node.Attributes["TE"].Value = StringSanitizer.Sanitize(value, RuleSet.SingleLineText);
                                                         // The repair log also names the parent block, which
                                                         // the warning path leaves out.
                                                         m_Services.Logger.LogRepair(value, ixError, "single line comment", 
                                                             String.Format("compile unit #{0}(BRIVOBEX) (RefId: {1})", compileUnitNumber, compileUnitRefId), m_Services.GetName(compileUnit.Parent));
                                                         return CheckResult.ErrorRepaired;
                                                     }
                                                     
                                                     m_Services.Logger.LogWarning(value, ixError, "single line comment", 
                                                         String.Format("compile unit #{0}(BRIVOBEX) (RefId: {1})", compileUnitNumber, compileUnitRefId));
                                                     // Reached without the Repair bit, when IsWritable
                                                     // rejects the parent, or when the node has no
                                                     // attributes.
                                                     return CheckResult.ErrorFound;
                                                 });
        }

        /// <summary>
        /// Same flow as CheckLineComments, applied to the TE attribute of each BCL element with the
        /// single-line rules.
        /// </summary>
        private CheckResult CheckBlockComments(XmlNode xmlDocument, ICompileUnit compileUnit, int compileUnitRefId, Mode mode)
        {
            var lineCommmentNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "BCL");
            return m_Services.XmlHelper.CheckNodes(lineCommmentNodes, "TE",
                                                 s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                 (node, value, ixError) =>
                                                 {
                                                     var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
                                                     if ((mode & Mode.Repair) != 0 && m_Services.ModelHelper.IsWritable(compileUnit.Parent) && node.Attributes != null)
                                                     {
                                                         node.Attributes["TE"].Value = StringSanitizer.Sanitize(value, RuleSet.SingleLineText);
                                                         m_Services.Logger.LogRepair(value, ixError, "single line comment",
                                                             String.Format("compile unit #{0}(BRIVOBEX) (RefId: {1})", compileUnitNumber, compileUnitRefId), m_Services.GetName(compileUnit.Parent));
                                                         return CheckResult.ErrorRepaired;
                                                     }

                                                     m_Services.Logger.LogWarning(value, ixError, "line of block comment",
                                                         String.Format("compile unit #{0}(BRIVOBEX) (RefId: {1})", compileUnitNumber, compileUnitRefId));
                                                     return CheckResult.ErrorFound;
                                                 });
        }

        /// <summary>
        /// Report-only check of two attributes of every LiteralConst element, Name and
        /// OrigInputName. The node list is fetched once and scanned twice, so one element can be
        /// reported once for each attribute.
        /// </summary>
        private CheckResult CheckSymbolsOfLiteralConstants(XmlNode xmlDocument, ICoreObject compileUnit, int compileUnitRefId, Mode mode)
        {
            var checkResult = CheckResult.None;
            // Without the Check bit this check does nothing and returns None; the same gate opens
            // each of the report-only checks.
            if ((mode & Mode.Check) == 0)
            {
                return checkResult;
            }

            var literalConstNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "LiteralConst");

            // Name values that fail become warnings with the symbol-name context; nothing is
            // rewritten.
            checkResult |= m_Services.XmlHelper.CheckNodes(literalConstNodes, "Name",
                                                        s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                        (node, value, ixError) =>
                                                        {
                                                            var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit);
                                                            m_Services.Logger.LogWarning(value, ixError, "literal constant",
                                                                String.Format("symbol name of compile unit #{0}(BRIVOBEX) (RefId: {1})", compileUnitNumber, compileUnitRefId));
                                                            return CheckResult.ErrorFound;
                                                        });

            // OrigInputName values are checked against the same rules and logged with the ODN
            // context.
            checkResult |= m_Services.XmlHelper.CheckNodes(literalConstNodes, "OrigInputName",
                                                         s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                         (node, value, ixError) =>
                                                         {
                                                             var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit);
                                                             m_Services.Logger.LogWarning(value, ixError, "literal constant",
                                                                 String.Format("symbol ODN of compile unit #{0}(BRIVOBEX) (RefId: {1})", compileUnitNumber, compileUnitRefId));
                                                             return CheckResult.ErrorFound;
                                                         });
            return checkResult;
        }


        /// <summary>
        /// Report-only check of the TE attribute of every Const element; the message carries the
        /// node's UId so the element can be found.
        /// </summary>
        private CheckResult CheckConstNodesOfLiteralConstants(XmlNode xmlDocument, ICoreObject compileUnit, int compileUnitRefId, Mode mode)
        {
            var checkResult = CheckResult.None;
            if ((mode & Mode.Check) == 0)
            {
                return checkResult;
            }

            var constNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "Const");


            // A Const TE value that fails the single-line rules is reported but never sanitized,
            // even in repair mode.
            checkResult |= m_Services.XmlHelper.CheckNodes(constNodes, "TE",
                                                        s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                        (node, value, ixError) =>
                                                        {
                                                            // The "???" placeholder covers nodes without
                                                            // attributes or without a UId.
                                                            var nodeUId = node.Attributes?["UId"]?.Value ?? "???";
                                                            var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit);
                                                            m_Services.Logger.LogWarning(value, ixError, "literal constant", 
                                                                String.Format("Const-Node (UId:{0}) of compile unit #{1}(BRIVOBEX) (RefId: {2})", nodeUId, compileUnitNumber, compileUnitRefId));
                                                            return CheckResult.ErrorFound;
                                                        });
            return checkResult;
        }

        /// <summary>
        /// Checks the ODN attribute of all XML-nodes that carry it
        /// </summary>
        private CheckResult CheckOriginalUserInputs(XmlNode xmlDocument, ICoreObject compileUnit, int compileUnitRefId, Mode mode)
        {
            var checkResult = CheckResult.None;
            if ((mode & Mode.Check) == 0)
            {
                return checkResult;
            }

            var originalDisplayNameNodes = m_Services.XmlHelper.GetNodesWithAttribute(xmlDocument, "ODN");
            checkResult |= m_Services.XmlHelper.CheckNodes(originalDisplayNameNodes, "ODN",
                                                        s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                        (node, value, ixError) =>
                                                        {
                                                            var nodeUId = node.Attributes?["UId"]?.Value ?? "???";
                                                            // LocalName drops any namespace prefix and names the
                                                            // element kind in the message.
                                                            var nodeType = node.LocalName;
                                                            var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit);
                                                            m_Services.Logger.LogWarning(value, ixError, "operand display name",
                                                                String.Format("{0}-node (UId:{1}) of compile unit #{2}(BRIVOBEX) (RefId: {3})", nodeType, nodeUId, compileUnitNumber, compileUnitRefId));
                                                            return CheckResult.ErrorFound;
                                                        });
            return checkResult;
        }

        /// <summary>
        /// Checks the attribute of XML-node SymVa only 
        /// </summary>
        private CheckResult CheckTextOfSymVas(XmlNode xmlDocument, ICoreObject compileUnit, int compileUnitRefId, Mode mode)
        {
            var checkResult = CheckResult.None;
            if ((mode & Mode.Check) == 0)
            {
                return checkResult;
            }

            var symVaNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "SymVa");
            checkResult |= m_Services.XmlHelper.CheckNodes(symVaNodes, "TE",
                                                        s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                        (node, value, ixError) =>
                                                        {
                                                            var nodeUId = node.Attributes?["UId"]?.Value ?? "???";
                                                            var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit);
                                                            m_Services.Logger.LogWarning(value, ixError, "SymVa text",
                                                                String.Format("SymVa-Node (UId:{0}) of compile unit #{1}(BRIVOBEX) (RefId: {2})", nodeUId, compileUnitNumber, compileUnitRefId));
                                                            return CheckResult.ErrorFound;
                                                        });
            return checkResult;
        }


        /// <summary>
        /// Checks the attribute of XML-node EToken only 
        /// </summary>
        private CheckResult CheckETokens(XmlNode xmlDocument, ICoreObject compileUnit, int compileUnitRefId, Mode mode)
        {
            var checkResult = CheckResult.None;
            if ((mode & Mode.Check) == 0)
            {
                return checkResult;
            }

            var eTokenNodes = m_Services.XmlHelper.GetNodes(xmlDocument, "EToken");
            checkResult |= m_Services.XmlHelper.CheckNodes(eTokenNodes, "TE",
                                                        s => StringSanitizer.Check(s, RuleSet.SingleLineText),
                                                        (node, value, ixError) =>
                                                        {
                                                            var nodeUId = node.Attributes?["UId"]?.Value ?? "???";
                                                            var compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit);
                                                            m_Services.Logger.LogWarning(value, ixError, "SymVa text",
                                                                String.Format("SymVa-Node (UId:{0}) of compile unit #{1}(BRIVOBEX) (RefId: {2})", nodeUId, compileUnitNumber, compileUnitRefId));
                                                            return CheckResult.ErrorFound;
                                                        });
            return checkResult;
        }
    }
}
