/*
 * Finds the networks of a code block that contain instructions whose library object id is one of a
 * fixed set. In each such network it compares the Cardinality template entries on every LRef with
 * the cardinality template parameters of the matching instruction ident. The constructor takes the
 * ident manager from the block, and ExecuteTemplateCardinalityCheckAndRepair registers it with
 * full access. It then collects the distinct net ids and passes them to
 * CheckAndRepairTemplateCardinality. That method parses each network's FlgNet XML, checks its
 * version, and sends each LRef through CheckLRefPartForCardinalityAndRepair, which removes
 * unexpected cardinality nodes when repairing. Finally, the edited document is written back to the
 * compile unit, or the invalid state is logged.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.TemplateCardinality
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Logger;
    using Siemens.Automation.Basics.Xml;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class TemplateCardinalityCheckAndRepair
    {
        private readonly IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        /// <summary>
        /// Taken from the block at construction and used both for the registration scope and for
        /// resolving instruction idents by RefId.
        /// </summary>
        private IIdentManagerExternal m_IdentManager;

        /// <summary>
        /// The logger is validated before the block, so passing null for both reports the logger
        /// argument.
        /// </summary>
        public TemplateCardinalityCheckAndRepair(ICodeBlock blockToUpdate, IFLDCheckAndRepairLogger fldCheckAndRepairLogger)
        {
            if (fldCheckAndRepairLogger == null)
            {
                throw new ArgumentNullException(nameof(fldCheckAndRepairLogger));
            }

            this.m_ICheckAndRepairLogger = fldCheckAndRepairLogger;

            if (blockToUpdate == null)
            {
                throw new ArgumentNullException(nameof(blockToUpdate));
            }

            this.m_IdentManager = this.GetIdentManager(blockToUpdate);
        }

        /// <summary>
        /// Everything runs under one FullAccess registration; note that blockCompileUnits is
        /// validated only after the instructions have been fetched.
        /// </summary>
        public bool ExecuteTemplateCardinalityCheckAndRepair(ICompileUnitCollection blockCompileUnits, bool repair)
        {
            using (this.m_IdentManager.Register(IdentManagerRegisterMode.FullAccess))
            {
                IEnumerable<IInstruction> instructions = this.GetInstructions(this.m_IdentManager);
                if (instructions == null)
                {
                    throw new FLDConsistencyException("Instructions is null!");
                }

                if (blockCompileUnits == null)
                {
                    throw new ArgumentNullException(nameof(blockCompileUnits));
                }

                // Each matching instruction contributes the NetId of every one of its locations,
                // and Distinct keeps each net once. For example, instruction A at nets 3 and 5
                // plus instruction B at net 5 yields [3, 5].
                IList<int> relevantNetIds = instructions
                    .Where(
                        i =>
                            {
                                var iid = i.LibraryObjectId;
                                return iid.Equals(new Guid("2BC98669-196F-48C3-918F-5B86FF888F3F"))
                                    || iid.Equals(new Guid("8033204C-F4EC-40C8-9C85-844A55555CD3"))
                                    || iid.Equals(new Guid("C0F3A63C-E8C4-4CF8-9F27-BF788710E90B"))
                                    || iid.Equals(new Guid("4E411A29-3601-4D98-9DBB-C9ABA4E55C95"))
                                    || iid.Equals(new Guid("0061EF7D-4E79-417B-91B7-CB66AC63D6C8"))
                                    || iid.Equals(new Guid("1848195B-0D6D-4F9E-A65B-781815F31E0E"))
                                    || iid.Equals(new Guid("74EC3C79-B25F-4C42-9CA0-007A45F59F98"))
                                    || iid.Equals(new Guid("20FEC4D1-3CAD-41A7-8AAB-B84F2F36E8F5"))
                                    || iid.Equals(new Guid("0FAF21CB-FCFB-4407-9B6B-15264949B183"))
                                    || iid.Equals(new Guid("F67F846C-A066-45DC-8F2E-C23D47BE7647"))
                                    || iid.Equals(new Guid("EA338037-9881-4EA2-8B6D-06D0306D4B93"))
                                    || iid.Equals(new Guid("B2AF5D36-4373-41A3-BB16-0F6B50D47584"))
                                    || iid.Equals(new Guid("5A7FCF3A-F6AA-40E2-86ED-B8FEBA6177EC"));
                            })
                    .SelectMany(i => i.Locations)
                    .Select(x => x.NetId)
                    .Distinct()
                    .ToList();

                return this.CheckAndRepairTemplateCardinality(this.m_IdentManager, relevantNetIds, blockCompileUnits, repair);
            }
        }

        private IIdentManagerExternal GetIdentManager(ICodeBlock blockToUpdate)
        {
            IIdentManagerExternal identManager = blockToUpdate.IdentManager;
            if (identManager == null)
            {
                throw new ArgumentException("Can't get IdentManager from splObject.", nameof(blockToUpdate));
            }

            return identManager;
        }

        /// <summary>
        /// Fetches every ident of type IInstruction through the ident manager and casts each result
        /// to IInstruction.
        /// </summary>
        private IEnumerable<IInstruction> GetInstructions(IIdentManagerExternal identManager)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException(nameof(identManager), "Can't get IdentManager from splObject.");
            }

            return identManager.GetIdentsByType(typeof(IInstruction), true).Cast<IInstruction>();
        }

        /// <summary>
        /// In repair mode this always returns true. In check mode it returns false as soon as any
        /// relevant net has an LRef that would need changing, and every such net is logged.
        /// </summary>
        private bool CheckAndRepairTemplateCardinality(
            IIdentManagerExternal identManager,
            IList<int> relevantNetIds,
            ICompileUnitCollection blockCompileUnits,
            bool repair)
        {
            var success = true;
            foreach (int relevantNetId in relevantNetIds)
            {
                // Starts true and is ANDed with each LRef's result, so a single LRef that needs a
                // change marks the whole net.
                var needRepairSkipped = true;
                // Net ids without a compile unit, and compile units in non-FLD languages, are
                // skipped without any effect on success.
                ICompileUnit currentCu = blockCompileUnits.TryGetCompileUnit(relevantNetId);

                if (currentCu != null && CheckLanguageAffected.IsFldProgrammingLanguage(currentCu))
                {
                    XmlDocument xmlDocumentToCheck = currentCu.XmlDocument;

                    // When the root carries a default namespace, the first xmlns="..." attribute
                    // is cut out of the raw XML text and the rest is reparsed. This lets the
                    // unprefixed XPath queries below match the elements. Tracing `<FlgNet
                    // xmlns="n" Version="14.0">`: pos points at the x, firstQuote and secondQuote
                    // enclose n, and Remove deletes everything from pos through the closing quote.
                    if (!string.IsNullOrWhiteSpace(xmlDocumentToCheck.DocumentElement.NamespaceURI))
                    {
                        string xmlString = currentCu.Xml;
                        int pos = xmlString.IndexOf("xmlns=\"", StringComparison.Ordinal);
                        int firstQuote = xmlString.IndexOf("\"", pos + 1);
                        int secondQuote = xmlString.IndexOf("\"", firstQuote + 1);
                        string ns = xmlString.Remove(pos, secondQuote - pos + 1);

                        var xmlDoc = new SecureXmlDocument();
                        xmlDoc.LoadXml(ns);
                        xmlDocumentToCheck = xmlDoc;
                    }
                    
                    var listOfLRefsInFlgNet = xmlDocumentToCheck.DocumentElement.SelectNodes(".//LRef");

                    Version xmlVersion;
                    // LRefs are examined only when FlgNet has a supported Version. Otherwise
                    // needRepairSkipped stays true and the net is treated as consistent.
                    if (listOfLRefsInFlgNet != null 
                        && CheckFlgNetVersion(xmlDocumentToCheck.DocumentElement, currentCu, out xmlVersion))
                    {
                        foreach (var lRef in listOfLRefsInFlgNet)
                        {
                            // Only element nodes are checked.
                            if (lRef is XmlElement lRefElement)
                            {
                                needRepairSkipped &= this.CheckLRefPartForCardinalityAndRepair(lRefElement, repair, identManager, xmlVersion, currentCu);
                            }
                        }
                    }

                    if (m_ICheckAndRepairLogger == null)
                    {
                        throw new FLDConsistencyException("CheckAndRepairLogger is null");
                    }

                    // The document that was actually checked, which may be the reparsed
                    // namespace-free copy, is what gets written back to the compile unit on
                    // repair.
                    if (!needRepairSkipped)
                    {
                        if (repair)
                        {
                            (currentCu as ICompileUnitInternal).SetXmlDocument(xmlDocumentToCheck, true);
                            this.m_ICheckAndRepairLogger.LogRepairTemplateCardinality(currentCu.Title, currentCu.RefID, currentCu);
                        }
                        else
                        {
                            success = false;
                            this.m_ICheckAndRepairLogger.LogInvalidTemplateCardinality(currentCu.Title, currentCu.RefID, currentCu);
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Returns true only for major versions 11, 12 and 14. A missing Version attribute returns
        /// false without logging, while an unsupported major version is logged. A value that is not
        /// a valid version string makes the Version constructor throw.
        /// </summary>
        private bool CheckFlgNetVersion(XmlElement flgNetElement, ICompileUnit compileUnit, out Version xmlVersion)
        {
            bool hasSupportedVersion = false;
            xmlVersion = null;
            if (flgNetElement.HasAttribute("Version"))
            {
                xmlVersion = new Version(flgNetElement.Attributes[@"Version"].Value);

                switch (xmlVersion.Major)
                {
                    case 11:
                    case 12:
                    case 14:
                        hasSupportedVersion = true;
                        break;
                    default:
                        if (m_ICheckAndRepairLogger != null)
                        {
                            m_ICheckAndRepairLogger.LogUnexpectedFlgNetVersion(compileUnit);
                        }

                        break;
                }
            }

            return hasSupportedVersion;
        }

        /// <summary>
        /// Returns true when this LRef needs no change. The check applies only when EN and ENO are
        /// both shown as TRUE, the RefId resolves to an instruction, the number of cardinality
        /// nodes differs from the expected count, and the LRef's ENO is wired.
        /// </summary>
        private bool CheckLRefPartForCardinalityAndRepair(XmlElement lRefElement, bool repair, IIdentManagerExternal identManager, Version xmlVersion, ICompileUnit compileUnit)
        {
            bool keepNextRepairAuthorsAttempts = true;
            bool enableCheckRepair = this.CheckEnEnoSameDisplayStateAndVisible(lRefElement, xmlVersion, compileUnit);
            if (enableCheckRepair)
            {
                IInstruction instructionIdent = GetInstructionIdent(lRefElement, identManager);
                if (instructionIdent != null)
                {
                    int expectedCardinalities = GetExpectedCountOfTemplateCardinalities(instructionIdent);
                    XmlNodeList cardinalityNodes = lRefElement.SelectNodes(".//Cardinality");
                    // Version 14 networks may hold cardinalities as TemplateValue elements of type
                    // Cardinality instead of Cardinality elements, so those are used when none of
                    // the latter exist.
                    if (cardinalityNodes.Count == 0 && xmlVersion.Major == 14)
                    { 
                        cardinalityNodes = lRefElement.SelectNodes(".//TemplateValue[@Type = 'Cardinality']");
                    }

                    if (cardinalityNodes.Count != expectedCardinalities && this.CheckENOIsConnected(lRefElement.Attributes[@"UId"], lRefElement.ParentNode.ParentNode))
                    {
                        // A single node named "Card" is flagged only when the instruction expects
                        // no cardinalities. For example, expected 0 with one Card node gets it
                        // removed, while expected 2 with one Card node leaves the LRef untouched.
                        if (cardinalityNodes.Count == 1 && string.Equals(cardinalityNodes[0].Attributes[@"Name"].Value, "Card", StringComparison.InvariantCulture))
                        {
                            if (expectedCardinalities == 0)
                            {
                                if (repair)
                                {
                                    lRefElement.RemoveChild(cardinalityNodes[0]);
                                }

                                keepNextRepairAuthorsAttempts = false;
                            }
                        }
                        else
                        {
                            // Otherwise every node whose Name is not among the instruction's
                            // cardinality names is flagged. For example, expected ["A"] against
                            // nodes "A" and "B" removes only "B".
                            IList<string> expectedCardNames = GetExpectedCardinalityNames(instructionIdent);
                            foreach (XmlNode cardinalityNode in cardinalityNodes)
                            {
                                string currentName = cardinalityNode.Attributes[@"Name"].Value;
                                if (!expectedCardNames.Contains(currentName))
                                {
                                    if (repair)
                                    {
                                        lRefElement.RemoveChild(cardinalityNode);
                                    }

                                    keepNextRepairAuthorsAttempts = false;
                                }
                            }
                        }
                    }
                }
            } 

            return keepNextRepairAuthorsAttempts;
        }

        /// <summary>
        /// Returns true only when EN and ENO are both present, equal ignoring case, and equal to
        /// TRUE. In version 14 a blank or missing value counts as True, so an LRef without either
        /// attribute qualifies there, whereas in version 11 it does not. EN="true" with ENO="false"
        /// logs the grandparent's Name and returns false.
        /// </summary>
        private bool CheckEnEnoSameDisplayStateAndVisible(XmlElement lRefElement, Version xmlVersion, ICompileUnit compileUnit)
        {
            bool reallyWouldCauseError = false;

            string enInLref = lRefElement.HasAttribute(@"EN") ? lRefElement.Attributes[@"EN"].Value : null;
            string enoInLref = lRefElement.HasAttribute(@"ENO") ? lRefElement.Attributes[@"ENO"].Value : null;

            if (xmlVersion != null && xmlVersion.Major == 14) 
            {
                if (string.IsNullOrWhiteSpace(enInLref))
                {
                    enInLref = bool.TrueString;
                }

                if (string.IsNullOrWhiteSpace(enoInLref))
                {
                    enoInLref = bool.TrueString;
                }
            }

            if (!string.IsNullOrWhiteSpace(enoInLref) && !string.IsNullOrWhiteSpace(enInLref))
            {
                if (string.Equals(enInLref, enoInLref, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (string.Equals(enoInLref, "TRUE", StringComparison.InvariantCultureIgnoreCase))
                    {
                        reallyWouldCauseError = true;
                    }
                }
                else
                {
                    if (m_ICheckAndRepairLogger == null)
                    {
                        throw new FLDConsistencyException("CheckAndRepairLogger is null");
                    }

                    this.m_ICheckAndRepairLogger.LogDiffentDisplayStates(lRefElement.ParentNode.ParentNode.Attributes[@"Name"].Value, compileUnit);
                }
            }

            return reallyWouldCauseError; 
        }

        /// <summary>
        /// The RefId attribute is parsed as an int and resolved through the ident manager. A
        /// non-numeric value makes int.Parse throw, and an ident of another type makes the direct
        /// cast throw.
        /// </summary>
        private static IInstruction GetInstructionIdent(XmlNode lRef, IIdentManagerExternal identManager)
        {
            if (lRef.Attributes[@"RefId"] == null)
            {
                throw new ArgumentException("no RefId", nameof(lRef));
            }

            int refId = int.Parse(lRef.Attributes[@"RefId"].Value);
            return (IInstruction)identManager.Get(refId);
        }

        /// <summary>
        /// Counts only template parameters of type Cardinality; an instruction without template
        /// parameter info expects 0.
        /// </summary>
        private static int GetExpectedCountOfTemplateCardinalities(IInstruction instruction)
        {
            if (instruction == null)
            {
                throw new ArgumentNullException(nameof(instruction));
            }

            if (instruction.TemplateParameterInfo != null)
            {
                return instruction.TemplateParameterInfo.Where(tp => tp.Type == TemplateType.Cardinality).Count();
            }

            return 0;
        }

        /// <summary>
        /// Returns the names in the same filter as the count above, or an empty list when there is
        /// no template parameter info.
        /// </summary>
        private static IList<string> GetExpectedCardinalityNames(IInstruction instruction)
        {
            if (instruction == null)
            {
                throw new ArgumentNullException(nameof(instruction));
            }

            if (instruction.TemplateParameterInfo != null)
            {
                return instruction.TemplateParameterInfo.Where(tp => tp.Type == TemplateType.Cardinality).Select(tp => tp.Name).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// Looks only at PCon end points directly under Wires/Wire of the given element. It returns
        /// true when any of them has PinName "eno", compared ignoring case, and a UId exactly equal
        /// to the LRef's UId.
        /// </summary>
        private bool CheckENOIsConnected(XmlAttribute lRefUId, XmlNode flgNet)
        {
            bool isConnected = false;
            if (flgNet.HasChildNodes)
            {
                var wireEndPoints = flgNet.SelectNodes(@"./Wires/Wire/PCon");
                if ((wireEndPoints != null) && (wireEndPoints.Count > 0))
                {
                    foreach (var wireEndPoint in wireEndPoints)
                    {
                        if (wireEndPoint is XmlElement wireEndPointElement)
                        {
                            if (wireEndPointElement.HasAttribute(@"PinName") && wireEndPointElement.HasAttribute(@"UId"))
                            {
                                if (string.Equals(wireEndPointElement.Attributes[@"PinName"].Value, "eno", StringComparison.InvariantCultureIgnoreCase)
                                    && string.Equals(wireEndPointElement.Attributes[@"UId"].Value, lRefUId.Value, StringComparison.InvariantCulture))
                                {
                                    isConnected = true;
                                }
                            }
                        }
                    }
                }
            }

            return isConnected;
        }
    }
}
