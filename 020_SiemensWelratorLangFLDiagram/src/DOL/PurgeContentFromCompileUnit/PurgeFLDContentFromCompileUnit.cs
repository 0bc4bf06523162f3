/*
 * Empties a compile unit in four steps run by Purge: it clears the child nodes of the
 * "FLGAdditionalData" XML root, deletes the element comments whose ids appear in DictId attributes
 * of the unit's XML, sets the unit's Xml to an empty string and removes from each ident every
 * location in the network given by the unit's RefID. The element comment ids are gathered through
 * the unit's XmlReader, and Purge does this before it empties the source. Both fields are set once
 * in the constructor, reject null, and are shared by all four steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PurgeContentFromCompileUnit {
    internal class PurgeFLDContentFromCompileUnit {
        private readonly ICompileUnit m_CompileUnit;
        private readonly IIdentManager m_IdentManager;

        public PurgeFLDContentFromCompileUnit(ICompileUnit compileUnit, IIdentManager identManager) {
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
            m_IdentManager = identManager ?? throw new ArgumentNullException(nameof(identManager));
        }

        private void PurgeCompileUnitSource() {
            m_CompileUnit.Xml = string.Empty;
        }

        /// <summary>
        /// The unit's RefID serves as the network id. Location uids are collected into a list first
        /// and deleted afterwards, so Locations is not changed while it is being enumerated. The
        /// session is registered in Write mode and disposed by the using block after every ident is
        /// handled.
        /// </summary>
        private void PurgeIdents() {
            var networkId = m_CompileUnit.RefID;

            using (var session = m_IdentManager.Register(IdentManagerRegisterMode.Write)) {
                var idents = ((IIdentManagerExternal)session.IdentManager).GetIdentsOfNetwork(networkId);

                foreach (var ident in idents) {
                    IList<int> uIds = new List<int>();

                    foreach (var location in ident.Locations) {
                        if (location.NetId == networkId) {
                            uIds.Add(location.UId);
                        }
                    }

                    foreach (var uid in uIds) {
                        ident.DeleteLocation(networkId, uid);
                    }
                }
            }
        }

        private void PurgeElementComments() {
            if (!m_CompileUnit.IsEmpty) {
                var reader = m_CompileUnit.XmlReader;

                if (reader != null) {
                    IList<int> refIds = new List<int>();

                    // Walks every node of the XML. On a node with attributes, each attribute whose
                    // name matches DictId in any letter case is parsed, and values that are not
                    // integers are skipped. MoveToContent takes the reader from the last attribute
                    // back to its element before Read advances. Ids are deleted only after the
                    // scan ends, and a DictId value that appears twice leads to two
                    // DeleteElementComment calls.
                    while (!reader.EOF) {
                        if (reader.AttributeCount > 0) {
                            if (reader.MoveToFirstAttribute()) {
                                do {
                                    if (string.Equals("DictId", reader.Name, StringComparison.InvariantCultureIgnoreCase)) {
                                        if (int.TryParse(reader.Value, out var refId)) {
                                            refIds.Add(refId);
                                        }
                                    }
                                } while (reader.MoveToNextAttribute());

                                reader.MoveToContent();
                            }
                        }

                        reader.Read();
                    }

                    foreach (var refId in refIds) {
                        m_CompileUnit.DeleteElementComment(refId);
                    }
                }
            }
        }

        private void PurgeAdditionalData() {
            if (m_CompileUnit.GetAdditionalData("FLGAdditionalData", out string additionalData) && !string.IsNullOrWhiteSpace(additionalData)) {
                var xmlDocument = new SecureXmlDocument();

                xmlDocument.LoadXml(additionalData);
                {
                    // ChildNodes is a live list, so it is copied with ToList before anything is
                    // removed. Only children go; the root element and its attributes stay, so <a
                    // x="1"><b/><c/></a> keeps <a x="1"> with no children.
                    foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes.Cast<XmlNode>().ToList()) {
                        xmlDocument.DocumentElement.RemoveChild(node);
                    }
                }

                var additionalDataPurged = xmlDocument.OuterXml;

                m_CompileUnit.SetAdditionalData(additionalDataPurged, TimestampRelevance.TimestampRelevant);
            }
        }

        /// <summary>
        /// The additional data and the element comments are purged while the unit's XML is still
        /// present. The source is emptied next, and the ident locations are removed last.
        /// </summary>
        public void Purge() {
            PurgeAdditionalData();
            PurgeElementComments();
            PurgeCompileUnitSource();
            PurgeIdents();
        }
    }
}
