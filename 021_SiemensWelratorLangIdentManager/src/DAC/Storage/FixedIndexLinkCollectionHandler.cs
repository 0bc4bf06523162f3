/*
 * Tracks which idents use which fixed collection index of one link collection of external objects,
 * and keeps this in three maps: index to ident list, ident to index, and ident to its usage info.
 * Registering and unregistering keep the three maps in step, and they can remove an external
 * object from the underlying link once its index has no users left. Index-to-object lookups and
 * new links go straight to the underlying link. The registrations can be checked against a
 * presence predicate, written as FILC XML, read back by registering each entry again, and compared
 * with another handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Siemens.Automation.Basics.Collections.Generic;

using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class FixedIndexLinkCollectionHandler : IFixedIndexLinkCollectionHandler
    {
        internal enum WhenCachePresentThen
        {
            DoNothing,
            ForceReload,
        }

        /// <summary>
        /// Per-ident record of its RefId and business-logic kind, kept so an ident can be
        /// registered again at another index and its kind written as the Type attribute.
        /// </summary>
        internal struct FilcIndexUsageInfo
        {
            public RefId RefId { get; set; }

            public IdentBusinessLogics IdentBl { get; set; }

            public FilcIndexUsageInfo(RefId refId, IdentBusinessLogics identBl)
            {
                this.RefId = refId;
                this.IdentBl = identBl;
            }
        }

        /// <summary>
        /// Returned by GetIndexOfLinkedObject and GetIndexOfLinkedObjectForIdent when the object or
        /// ident has no index.
        /// </summary>
        public const int IndexNotFound = -1;

        /// <summary>
        /// Both arguments are required; the three maps start empty, so a new handler has no
        /// registrations whatever the underlying link already holds.
        /// </summary>
        internal FixedIndexLinkCollectionHandler(ILinkAbstraction underlyingLink, string debugIdentification)
        {
            // arg check
            if (null == underlyingLink)
            {
                throw new ArgumentNullException("underlyingLink");
            }
            if (null == debugIdentification)
            {
                throw new ArgumentNullException("debugIdentification");
            }

            this.m_UnderlyingLink = underlyingLink;
            this.m_DebugIdentification = debugIdentification;

            this.m_From_CollectionIndex_To_ListOf_IdentRefIds = new PEDictionary<int, IList<RefId>>();
            this.m_FromIdentRefId_To_FilcIndexUsageInfo = new PEDictionary<RefId, FilcIndexUsageInfo>();
            this.m_From_IdentRefId_To_CollectionIndex = new PEDictionary<RefId, int>();
        }

        /// <summary>
        /// An ident lives at one index at most. A known ident at the same index is left unchanged,
        /// including its stored identBl. One at a different index is first unregistered from the
        /// old index, so with removeObsoleteLink true the old external object can leave the link if
        /// this ident was its last user. Example: ident 7 at index 2, registered for index 5,
        /// leaves index 2's list, and that list entry is dropped if 7 was its only user; 7 then
        /// joins index 5's list.
        /// </summary>
        public void RegisterIdentForIndex(RefId identRefId, IdentBusinessLogics identBl, int collectionIndex,
                                          bool removeObsoleteLink)
        {
            // already registered?
            if (this.m_From_IdentRefId_To_CollectionIndex.ContainsKey(identRefId))
            {
                // already registered to _another_ collection index?
                if (this.m_From_IdentRefId_To_CollectionIndex[identRefId] != collectionIndex)
                {
                    // then first unregister from old location before registering at new location
                    this.UnregisterIdentForIndex(identRefId, this.m_From_IdentRefId_To_CollectionIndex[identRefId], removeObsoleteLink);
                }
                else // already registered to _the same_ collection index ==> nothing to do
                {
                    return;
                }
            }

            // otherwise: do registeration
            IList<RefId> listOfIdentsForIndex;
            if (this.m_From_CollectionIndex_To_ListOf_IdentRefIds.ContainsKey(collectionIndex))
            {
                listOfIdentsForIndex = this.m_From_CollectionIndex_To_ListOf_IdentRefIds[collectionIndex];
            }
            else
            {
                // The first user of an index creates its list; UnregisterIdentForIndex drops the
                // list entry again when it empties, so no stored list is empty.
                listOfIdentsForIndex = new List<RefId>();

                this.m_From_CollectionIndex_To_ListOf_IdentRefIds.Add(collectionIndex, listOfIdentsForIndex);
            }
            listOfIdentsForIndex.Add(identRefId);

            // Add cannot meet a duplicate key here, because a known ident either returned early
            // above or was removed by the unregister call.
            this.m_From_IdentRefId_To_CollectionIndex.Add(identRefId, collectionIndex);
            this.m_FromIdentRefId_To_FilcIndexUsageInfo.Add(identRefId, new FilcIndexUsageInfo(identRefId, identBl));
        }

        /// <summary>
        /// Only the ident-to-index map decides whether the ident is known; the list is then looked
        /// up by the collectionIndex argument, which has to be the index the ident is registered
        /// at.
        /// </summary>
        public void UnregisterIdentForIndex(RefId identRefId, int collectionIndex,
                                            bool removeLinkIfNotUsedAnymore = true)
        {
            // ident not registered ==> nothing to do
            if (!this.m_From_IdentRefId_To_CollectionIndex.ContainsKey(identRefId))
            {
                return;
            }

            var listOfIdentsForIndex = this.m_From_CollectionIndex_To_ListOf_IdentRefIds[collectionIndex];

            listOfIdentsForIndex.Remove(identRefId);

            // clean up if last ident has been removed
            if (listOfIdentsForIndex.Count == 0)
            {
                // When the ident was the index's last user, the list entry is dropped, and
                // HasAnyLinks becomes false once no index has users.
                this.m_From_CollectionIndex_To_ListOf_IdentRefIds.Remove(collectionIndex);

                // With removeLinkIfNotUsedAnymore, the external object at this index is also taken
                // out of the underlying link; with false, the object stays linked although no
                // ident uses it.
                if (removeLinkIfNotUsedAnymore)
                {
                    var externalObject = this.GetLinkedObjectAtIndex(collectionIndex);

                    this.m_UnderlyingLink.RemoveObject(externalObject);
                }
            }

            // Both ident maps are cleared whether or not the index still has other users.
            this.m_From_IdentRefId_To_CollectionIndex.Remove(identRefId);
            this.m_FromIdentRefId_To_FilcIndexUsageInfo.Remove(identRefId);
        }

        /// <summary>
        /// Reads straight from the underlying link; the registration maps play no part here.
        /// </summary>
        public IExternalObject GetLinkedObjectAtIndex(int index)
        {
            return this.m_UnderlyingLink[index];
        }

        public int GetIndexOfLinkedObject(IExternalObject searchedlinkedObject)
        {
            int index;
            if (this.m_UnderlyingLink.TryGetIndexOfObject(searchedlinkedObject, out index))
            {
                return index;
            }
            else
            {
                return IndexNotFound;
            }
        }

        /// <summary>
        /// Answers from the registration map only, not from the underlying link.
        /// </summary>
        public int GetIndexOfLinkedObjectForIdent(RefId identRefId)
        {
            if (this.m_From_IdentRefId_To_CollectionIndex.ContainsKey(identRefId))
            {
                return this.m_From_IdentRefId_To_CollectionIndex[identRefId];
            }
            else
            {
                return IndexNotFound;
            }
        }

        /// <summary>
        /// Adds the object to the underlying link and returns the index it reports; no ident is
        /// registered, so the index counts for HasAnyLinks only after an ident is registered for
        /// it.
        /// </summary>
        public int CreateLinkToObject(IExternalObject externalObject)
        {
            return this.m_UnderlyingLink.AddObject(externalObject);
        }

        /// <summary>
        /// Returns a copy of the index's ident list, or an empty list for an index with no users
        /// such as IndexNotFound, so callers can register or unregister while enumerating the
        /// result.
        /// </summary>
        public IEnumerable<RefId> GetUsersOfIndex(int collectionIndex)
        {
            IList<RefId> foundIdents = new List<RefId>();

            if (this.m_From_CollectionIndex_To_ListOf_IdentRefIds.ContainsKey(collectionIndex))
            {
                foundIdents = new List<RefId>(this.m_From_CollectionIndex_To_ListOf_IdentRefIds[collectionIndex]);
            }

            return foundIdents;
        }

        /// <summary>
        /// Lazily yields the keys of the live ident-to-index map, so registering or unregistering
        /// before the enumeration ends changes the collection being read.
        /// </summary>
        public IEnumerable<RefId> GetAllUsers()
        {
            foreach (var ident in this.m_From_IdentRefId_To_CollectionIndex.Keys)
            {
                yield return ident;
            }
        }

        /// <summary>
        /// Moves every ident registered at tRef's index to closingObjectIndex, using each ident's
        /// stored usage info, and returns the moved idents. removeObsoleteLink is false, so tRef
        /// stays in the underlying link even when its index is left without users. If tRef is not
        /// linked, its index is IndexNotFound, no users are found and an empty list is returned. If
        /// closingObjectIndex equals tRef's index, each registration returns early unchanged.
        /// </summary>
        public IEnumerable<RefId> HandleTRefClosure(IExternalObject tRef, int closingObjectIndex)
        {
            var closedObjectIndex = this.GetIndexOfLinkedObject(tRef);

            // The set of idents to move is fixed before the loop, since each RegisterIdentForIndex
            // call changes the maps.
            var identsOfIndex = this.GetUsersOfIndex(closedObjectIndex).ToList();
            foreach (var ident in identsOfIndex)
            {
                var filcIndexUsageInfo = this.m_FromIdentRefId_To_FilcIndexUsageInfo[ident];

                this.RegisterIdentForIndex(filcIndexUsageInfo.RefId, filcIndexUsageInfo.IdentBl,
                                           closingObjectIndex,
                                           removeObsoleteLink: false);
            }

            return identsOfIndex;
        }

        /// <summary>
        /// Checks both directions: every key of the ident-to-index map, and every ident in each
        /// index list, has to satisfy presentFunc. Each miss adds one error naming the map
        /// direction, m_DebugIdentification and the RefId, so an absent ident is reported once per
        /// direction.
        /// </summary>
        public CheckResult PerformCheck(Func<RefId, bool> presentFunc)
        {
            var linksResult = this.CheckIds(presentFunc, this.m_From_IdentRefId_To_CollectionIndex.Keys,
                                            "IdentRefId->CollectionIndex");

            // ballanced? ==> check back direction
            foreach (var collectionIndexFoundIdentsPair in this.m_From_CollectionIndex_To_ListOf_IdentRefIds.Values)
            {
                linksResult.AddErrorsFrom(
                    this.CheckIds(presentFunc, collectionIndexFoundIdentsPair, "CollectionIndex->IdentRefIds"));
            }

            return linksResult;
        }

        private CheckResult CheckIds(Func<RefId, bool> presentFunc, IEnumerable<RefId> refidCollection, string msg)
        {
            var checkResult = new CheckResult();
            foreach (var identRefId in refidCollection)
            {
                if (!presentFunc(identRefId))
                {
                    checkResult.AddError(msg + ": Inconsistent data found on collection [" + this.m_DebugIdentification
                                         + "], RefId=" + identRefId + " (ident not found)");
                }
            }

            return checkResult;
        }

        /// <summary>
        /// True while at least one index has a registered ident; linked objects without users do
        /// not count.
        /// </summary>
        public bool HasAnyLinks
        {
            get { return this.m_From_CollectionIndex_To_ListOf_IdentRefIds.Count != 0; }
        }

        #region Meta Information

        /// <summary>
        /// Writes one FILC element with RelId 1 to 4 for the relation, then one Idx element per
        /// used index, holding one Id element per ident with its RefId and Type as integers. A
        /// relation other than the four listed throws after the FILC start tag, before RelId is
        /// written.
        /// </summary>
        public void WriteMetaInformation(XmlWriter xmlWriter, RelationIdentifier relationIdentifier)
        {
            xmlWriter.WriteStartElement("FILC");

            var relationId = 1;
            switch (relationIdentifier)
            {
                case RelationIdentifier.UserConstants:
                    relationId = 1;
                    break;
                case RelationIdentifier.Tags:
                    relationId = 2;
                    break;
                case RelationIdentifier.UserObjects:
                    relationId = 3;
                    break;
                case RelationIdentifier.LibraryBlocks:
                    relationId = 4;
                    break;
                default:
                    throw new InvalidOperationException("relationidentifier with more than one value: " + relationIdentifier.ToString());
            }
            xmlWriter.WriteAttributeString("RelId", relationId.ToString());

            foreach (var idx in this.m_From_CollectionIndex_To_ListOf_IdentRefIds)
            {
                this.WriteMetaInformationForIndex(xmlWriter, idx);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// foreach casts every child of the FILC element to XmlElement, and
        /// ReadMetaInformationForIndex does the same for each Idx element, so these levels may hold
        /// no text, whitespace or comment nodes. Entries are added to the current registrations
        /// rather than replacing them, and no object is linked.
        /// </summary>
        public void ReadMetaInformation(XmlElement filcElement)
        {
            foreach (XmlElement idx in filcElement.ChildNodes)
            {
                this.ReadMetaInformationForIndex(idx);
            }
        }

        /// <summary>
        /// Lists the idents of this handler that handlerToCompare has at a different index. Idents
        /// the other handler does not know, and idents only the other handler knows, are not
        /// reported. Example: ident 7 at index 2 here and at 5 there is listed; if it is at 2 in
        /// both, or absent there, it is not.
        /// </summary>
        public IEnumerable<RefId> CompareFilcMetaInformation(IFixedIndexLinkCollectionHandler handlerToCompare)
        {
            var result = new PEList<RefId>();

            foreach (var identIdxPair in this.m_From_IdentRefId_To_CollectionIndex)
            {
                var thisIdentCollIndex = identIdxPair.Value;

                var otherIdentCollIndex = handlerToCompare.GetIndexOfLinkedObjectForIdent(identIdxPair.Key);

                if ((otherIdentCollIndex != FixedIndexLinkCollectionHandler.IndexNotFound) && (thisIdentCollIndex != otherIdentCollIndex))
                {
                    result.Add(identIdxPair.Key);
                }
            }

            return result;
        }

        #region Meta Internals

        private void WriteMetaInformationForIndex(XmlWriter xmlWriter, KeyValuePair<int, IList<RefId>> indexInfo)
        {
            xmlWriter.WriteStartElement("Idx");
            xmlWriter.WriteAttributeString("Value", indexInfo.Key.ToString());

            // iterate all usages and write these to file
            foreach (var refId in indexInfo.Value)
            {
                this.WriteMetaInformationForIndexUsage(xmlWriter, this.m_FromIdentRefId_To_FilcIndexUsageInfo[refId]);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// RefId and IdentBl are written as integers so ReadMetaInformationForIndexUsage can cast
        /// them back.
        /// </summary>
        private void WriteMetaInformationForIndexUsage(XmlWriter xmlWriter, FilcIndexUsageInfo usageInfo)
        {
            xmlWriter.WriteStartElement("Id");
            xmlWriter.WriteAttributeString("RefId", ((int)usageInfo.RefId).ToString());
            xmlWriter.WriteAttributeString("Type", ((int)usageInfo.IdentBl).ToString());

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The Value attribute is parsed with Convert.ToInt32 and used as the index for every Id
        /// child.
        /// </summary>
        private void ReadMetaInformationForIndex(XmlElement index)
        {
            var idxValue = Convert.ToInt32(index.GetAttribute("Value"));

            // iterate all usages
            foreach (XmlElement indexUsage in index.ChildNodes)
            {
                this.ReadMetaInformationForIndexUsage(idxValue, indexUsage);
            }
        }

        /// <summary>
        /// Registers with removeObsoleteLink false, so an ident listed under two indexes ends at
        /// the last one read, and no object leaves the underlying link.
        /// </summary>
        private void ReadMetaInformationForIndexUsage(int index, XmlElement indexUsage)
        {
            var refId = (RefId)Convert.ToInt32(indexUsage.GetAttribute("RefId"));
            var type = (IdentBusinessLogics)Convert.ToInt32(indexUsage.GetAttribute("Type"));
            this.RegisterIdentForIndex(refId, type, index, false);
        }

        #endregion

        /// <summary>
        /// Builds a new dictionary from each used index to the usage infos of its idents, in
        /// registration order, as a snapshot detached from the maps.
        /// </summary>
        internal IDictionary<int, IList<FilcIndexUsageInfo>> GetUsageInfosByIndex()
        {
            IDictionary<int, IList<FilcIndexUsageInfo>> result = new Dictionary<int, IList<FilcIndexUsageInfo>>();

            // serialize data for usage
            foreach (var idx in this.m_From_CollectionIndex_To_ListOf_IdentRefIds)
            {
                IList<FilcIndexUsageInfo> usages = new List<FilcIndexUsageInfo>();
                foreach (var usage in idx.Value)
                {
                    usages.Add(this.m_FromIdentRefId_To_FilcIndexUsageInfo[usage]);
                }

                result.Add(idx.Key, usages);
            }

            return result;
        }

        #endregion

        private readonly ILinkAbstraction m_UnderlyingLink;
        private readonly string m_DebugIdentification;
        /// <summary>
        /// The three maps hold the same idents: each key of the two ident maps appears exactly in
        /// the list of its index, and that index is the one the ident-to-index map gives.
        /// </summary>
        private readonly IDictionary<int, IList<RefId>> m_From_CollectionIndex_To_ListOf_IdentRefIds;
        private readonly IDictionary<RefId, int> m_From_IdentRefId_To_CollectionIndex;
        private readonly IDictionary<RefId, FilcIndexUsageInfo> m_FromIdentRefId_To_FilcIndexUsageInfo;
    }
}
