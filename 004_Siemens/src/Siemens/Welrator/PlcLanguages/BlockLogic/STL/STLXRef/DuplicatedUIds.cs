/*
 * Scans a compile unit's XML for elements that carry a UId attribute, records which RefIds share
 * each UId, and can renumber the duplicates. All of the work happens in the constructor. When
 * repairing, a first pass finds the largest UId. A second pass groups RefIds by UId and gives each
 * repeat a fresh UId above that maximum. It also moves the ident's matching cross-reference
 * location to the new UId and writes the changed XML back to the compile unit. Result then reads
 * the grouping built by the constructor and reports each UId that occurred more than once.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Xml;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLXRef
{
    public class DuplicatedUIDs
    {
        private ICompileUnit m_compileUnit;

        /// <summary>
        /// Maps each UId to the RefIds of the elements that carried it, in document order; a list
        /// with more than one entry marks a duplicate. Keys keep the original UIds even after
        /// repair renumbers elements, so Result still reports what was found.
        /// </summary>
        private IDictionary<int, List<int>> m_UsedUIds = new Dictionary<int, List<int>>();

        /// <summary>
        /// Init object
        /// </summary>
        public DuplicatedUIDs(ICompileUnit compileUnit, IIdentManager identManager, bool repair)
        {
            bool update = false;
            m_compileUnit = compileUnit;
            SecureXmlDocument xmlDoc = new SecureXmlDocument();
            xmlDoc.LoadXml(compileUnit.Xml);

            XmlNodeList nodeList = xmlDoc.SelectNodes("//*[@UId]");

            int maxUId = 0;
            // The maximum is needed before the second pass so that new UIds start above every
            // existing one; for UIds 21, 22, 21 the third element becomes 23.
            if (repair)
            {
                // Get Max UId
                foreach (XmlNode node in nodeList)
                {
                    int uid = GetUId(node);
                    if (uid > maxUId)
                    {
                        maxUId = uid;
                    }
                }
            }

            foreach (XmlNode node in nodeList)
            {
                int uid = GetUId(node);
                int refId = 0;

                XmlAttribute attribute = node.Attributes["RefId"];
                if (attribute != null && attribute.Value != null)
                {
                    // A missing or non-numeric RefId leaves refId at 0.
                    int.TryParse(attribute.Value, out refId);
                }

                // The first element with a given UId keeps it; only later ones count as duplicates
                // and get renumbered.
                if (m_UsedUIds.ContainsKey(uid))
                {
                    // duplicated UId found
                    m_UsedUIds[uid].Add(refId);

                    if (repair)
                    {
                        maxUId++;
                        (node as XmlElement).SetAttribute("UId", maxUId.ToString());
                        update = true;
                        // The old location is matched by this compile unit's RefID as NetId and by
                        // the old UId, so only the ident's entry for this network and element is
                        // moved.
                        IIdent ident = identManager.Get(refId);
                        if (ident != null)
                        {
                            IEnumerable<CrossRefLocation> oldLocations = ident.Locations.Where(xRef => xRef.NetId == compileUnit.RefID && xRef.UId == uid);
                            foreach (CrossRefLocation oldLocation in oldLocations)
                            {
                                CrossRefLocation loc = new CrossRefLocation()
                                {
                                    NetId = oldLocation.NetId,
                                    Name = oldLocation.Name,
                                    LineNo = oldLocation.LineNo,
                                    OperationId = oldLocation.OperationId,
                                    Hidden = oldLocation.Hidden,
                                    AccessKind = oldLocation.AccessKind,
                                    UId = maxUId
                                };

                                // The copy is added before the old entry is deleted. Only the
                                // first matching location is moved, and the break also ends the
                                // lazy Where query before it is enumerated again.
                                ident.AddLocation(loc);
                                ident.DeleteLocation(oldLocation.NetId, uid);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // not duplicated UId
                    List<int> ids = new List<int>();
                    ids.Add(refId);
                    m_UsedUIds.Add(uid, ids);
                }
            }
            // The compile unit's XML is replaced only when at least one element was renumbered.
            if (update)
            {
                compileUnit.Xml = xmlDoc.OuterXml;
            }
        }

        /// <summary>
        /// Gets IList of compromised UIDs and Refids
        /// </summary>
        public IList<Tuple<ICompileUnit, IList<CompareInfo>>> Result()
        {
            // Each duplicated UId yields its own tuple holding the compile unit and a one-element
            // CompareInfo list; with no duplicates the returned list is empty.
            List<Tuple<ICompileUnit, IList<CompareInfo>>> compUnitCompareInfo = new List<Tuple<ICompileUnit, IList<CompareInfo>>>(0);
            foreach (int uid in m_UsedUIds.Keys)
            {
                var refIDs = m_UsedUIds[uid];

                if (refIDs.Count > 1)
                {
                    var info = new List<CompareInfo>()
                    {
                        new CompareInfo()
                        {
                            DuplicatedUID = new Tuple<int, List<int>>(uid, refIDs), UId = uid
                        }
                    };
                    compUnitCompareInfo.Add(new Tuple<ICompileUnit, IList<CompareInfo>>(m_compileUnit, info));
                }
            }
            return compUnitCompareInfo;
        }

        /// <summary>
        /// Returns 0 for a missing or non-numeric UId attribute, so all such elements are grouped
        /// together under UId 0.
        /// </summary>
        private int GetUId(XmlNode node)
        {
            XmlAttribute att = node.Attributes["UId"];
            if (att == null || att.Value == null)
            {
                return 0;
            }
            int returnValue;
            if (int.TryParse(att.Value, out returnValue))
            {
                return returnValue;
            }
            return 0;
        }
    }
}
