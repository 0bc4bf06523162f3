/*
 * Groups four fixed-index link handlers, one each for the relations UserObjects, LibraryBlocks,
 * Tags and UserConstants, each over its own link abstraction created from the collection root.
 * Every call is routed by relation to the matching handler. Ident registration takes the relation
 * and index from the ident's storage identifier. Registering, creating links and closing set
 * IsDirty, while lookups, undo-time unregistration and reading metadata leave it unchanged.
 * Checks, user listings, and writing and comparing metadata go over the handlers in the order
 * constants, instructions, simple access, type operands.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;

using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class FixedIndexLinkCollectionService : IFixedIndexLinkCollectionService
    {
        /// <summary>
        /// Each handler gets its own link abstraction for its relation; the debug names appear in
        /// PerformCheck error messages. IsDirty starts false.
        /// </summary>
        internal FixedIndexLinkCollectionService(IManagerStorageObject collectionRoot)
        {
            this.m_TypeOperandLinkHandler = new FixedIndexLinkCollectionHandler(collectionRoot.CreateLinkAbstraction(RelationIdentifier.UserObjects), "TypeOperandToProgramObj");

            this.m_InstructionLinkHandler = new FixedIndexLinkCollectionHandler(collectionRoot.CreateLinkAbstraction(RelationIdentifier.LibraryBlocks), "InstructionToInstrProxy");

            this.m_SimpleAccessLinkHandler = new FixedIndexLinkCollectionHandler(collectionRoot.CreateLinkAbstraction(RelationIdentifier.Tags), "SimpleAccessDataToTagData");

            this.m_GlobalConstantLinkHandler = new FixedIndexLinkCollectionHandler(collectionRoot.CreateLinkAbstraction(RelationIdentifier.UserConstants), "GlobalConstDataToTagData");

            this.IsDirty = false;
        }

        /// <summary>
        /// Returns null for a null index, a negative index such as IndexNotFound, or a relation
        /// whose byte value is 0; a relation other than the four handled throws in
        /// GetFixedIndexLinkCollectionHandler.
        /// </summary>
        public IExternalObject GetExternalDependencyForIndex(FixedIndex index)
        {
            if ((index == null) || (index.Index < 0) || (((byte)index.Relation) == 0))
            {
                return null;
            }
            return this.GetFixedIndexLinkCollectionHandler(index.Relation).GetLinkedObjectAtIndex(index.Index);
        }

        /// <summary>
        /// An object that is already linked gets its existing index back without marking the
        /// service dirty. Only an unlinked object is added to the handler's link, and the index the
        /// link returns becomes the FixedIndex. No ident is registered here.
        /// </summary>
        public FixedIndex GetOrCreate_IndexForExternalDependency(IExternalObject externalObject, RelationIdentifier relationId)
        {
            {
                var index = this.GetIndex(externalObject, relationId);
                if (index != null)
                {
                    return index;
                }
            }

            var newIndex = this.GetFixedIndexLinkCollectionHandler(relationId).CreateLinkToObject(externalObject);

            // only mark the service as dirty if a new index has been created
            this.IsDirty = true;

            return FixedIndex.FromIndexAndRelation(relationId, newIndex);
        }

        /// <summary>
        /// An ident that is not registered still yields a FixedIndex, built from IndexNotFound
        /// (-1).
        /// </summary>
        public FixedIndex GetIndexForIdent(RefId identRefId, RelationIdentifier relationIdentifier)
        {
            var index = this.GetFixedIndexLinkCollectionHandler(relationIdentifier).GetIndexOfLinkedObjectForIdent(identRefId);

            return FixedIndex.FromIndexAndRelation(relationIdentifier, index);
        }

        /// <summary>
        /// Idents whose storage identifier is invalid or has no external link are skipped without
        /// marking the service dirty. Otherwise the ident is registered at its stored relation and
        /// index with removeObsoleteLink true. Moving it away from an index it was the last user of
        /// therefore removes that index's object from the link.
        /// </summary>
        public void RegisterIdent(IIdentPrivate ident)
        {
            var storageInformation = ident.StorageIdentifier;
            if ((!storageInformation.IsValid) || (!storageInformation.HasExternalLink))
            {
                return;
            }

            this.GetFixedIndexLinkCollectionHandler(storageInformation.ExternalLinkId.Relation)
                .RegisterIdentForIndex(ident.RefId_Casted, ident.IdentBl,
                                       storageInformation.ExternalLinkId.Index, true);

            this.IsDirty = true;
        }

        /// <summary>
        /// Unlike the ident overload, indexInformation is used as given, and a move to a new index
        /// keeps the old object linked.
        /// </summary>
        public void RegisterIdent(FixedIndex indexInformation, RefId identRefId, IdentBusinessLogics identBl)
        {
            this.GetFixedIndexLinkCollectionHandler(indexInformation.Relation).RegisterIdentForIndex(identRefId, identBl,
                                                                                                     indexInformation.
                                                                                                         Index,
                                                                                                     removeObsoleteLink
                                                                                                         :
                                                                                                             false);
            this.IsDirty = true;
        }

        /// <summary>
        /// During undo, the object stays linked even when its index loses its last user, and
        /// IsDirty keeps its value. Otherwise the service is marked dirty and an object left
        /// without users is removed from the link.
        /// </summary>
        public void UnregisterIdent(IIdentPrivate ident, bool duringUndoOperation)
        {
            var storageInformation = ident.StorageIdentifier;
            if ((!storageInformation.IsValid) || (!storageInformation.HasExternalLink))
            {
                return;
            }

            var removeObsoleteLink = false;

            if (!duringUndoOperation)
            {
                this.IsDirty = true;
                removeObsoleteLink = true;
            }

            this.GetFixedIndexLinkCollectionHandler(storageInformation.ExternalLinkId.Relation)
                .UnregisterIdentForIndex(ident.RefId_Casted, storageInformation.ExternalLinkId.Index,
                                         removeObsoleteLink);
        }

        /// <summary>
        /// The error lists of all four handlers are merged into the result of the constants
        /// handler.
        /// </summary>
        public CheckResult PerformCheck(Func<RefId, bool> presentFunc)
        {
            var result = this.m_GlobalConstantLinkHandler.PerformCheck(presentFunc);
            result.AddErrorsFrom(this.m_InstructionLinkHandler.PerformCheck(presentFunc));
            result.AddErrorsFrom(this.m_SimpleAccessLinkHandler.PerformCheck(presentFunc));
            result.AddErrorsFrom(this.m_TypeOperandLinkHandler.PerformCheck(presentFunc));

            return result;
        }

        /// <summary>
        /// A negative index means the object is not linked for this relation and gives an empty
        /// sequence; otherwise a copy of the index's user list is returned.
        /// </summary>
        public IEnumerable<RefId> GetUsersOfExternalObject(IExternalObject externalObject, RelationIdentifier relationIdentifier)
        {
            var handler = this.GetFixedIndexLinkCollectionHandler(relationIdentifier);

            var index = handler.GetIndexOfLinkedObject(externalObject);
            if (index >= 0)
            {
                return handler.GetUsersOfIndex(index);
            }
            else
            {
                return Enumerable.Empty<RefId>();
            }
        }

        /// <summary>
        /// Lazily concatenates the users of the four handlers; the handlers keep separate maps, so
        /// an ident registered under two relations is yielded twice.
        /// </summary>
        public IEnumerable<RefId> GetAllUsers()
        {
            foreach (var ident in this.m_GlobalConstantLinkHandler.GetAllUsers())
            {
                yield return ident;
            }

            foreach (var ident in this.m_InstructionLinkHandler.GetAllUsers())
            {
                yield return ident;
            }

            foreach (var ident in this.m_SimpleAccessLinkHandler.GetAllUsers())
            {
                yield return ident;
            }

            foreach (var ident in this.m_TypeOperandLinkHandler.GetAllUsers())
            {
                yield return ident;
            }
        }

        /// <summary>
        /// IsDirty is set before delegating, even if tRef has no users and nothing moves;
        /// closingObjectIndex is taken as an index in the same relation's handler.
        /// </summary>
        public IEnumerable<RefId> HandleTRefClosure(IExternalObject tRef, int closingObjectIndex, RelationIdentifier relationId)
        {
            this.IsDirty = true;

            // identify all external objects registered at this tref
            return this.GetFixedIndexLinkCollectionHandler(relationId)
                       .HandleTRefClosure(tRef, closingObjectIndex);
        }

        #region Meta Information

        /// <summary>
        /// Writes a FILCMetaInfo root element in the payload schema namespace, with a FILC child
        /// only for handlers that have registrations, each passing the relation that
        /// GetFixedIndexLinkCollectionHandler maps to it. A service without registrations writes
        /// just the root.
        /// </summary>
        public void WriteMetaInformation(XmlWriter xmlWriter)
        {
            // write start of file
            xmlWriter.WriteStartElement("FILCMetaInfo",
                                        "http://schemas.identmanager.example/ES/14/IdentManager/ICFilcMetaPayload.xsd");

            if (this.m_GlobalConstantLinkHandler.HasAnyLinks)
            {
                this.m_GlobalConstantLinkHandler.WriteMetaInformation(xmlWriter,
                                                                                                     RelationIdentifier.
                                                                                                         UserConstants);
            }

            if (this.m_InstructionLinkHandler.HasAnyLinks)
            {
                this.m_InstructionLinkHandler.WriteMetaInformation(xmlWriter,
                                                                                                RelationIdentifier.
                                                                                                    LibraryBlocks);
            }

            if (this.m_SimpleAccessLinkHandler.HasAnyLinks)
            {
                this.m_SimpleAccessLinkHandler.WriteMetaInformation(xmlWriter,
                                                                                               RelationIdentifier.Tags);
            }

            if (this.m_TypeOperandLinkHandler.HasAnyLinks)
            {
                this.m_TypeOperandLinkHandler.WriteMetaInformation(xmlWriter,
                                                                                                RelationIdentifier.
                                                                                                    UserObjects);
            }

            // write end of file
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Selects FILC elements at any depth through the ns prefix, which nsmgr has to map to the
        /// namespace used when writing. Entries are added to the current registrations, and IsDirty
        /// is not changed.
        /// </summary>
        public void ReadMetaInformation(XmlDocument xd, XmlNamespaceManager nsmgr)
        {
            // get nodes
            var filcNodes = xd.SelectNodes("//ns:FILC", nsmgr);

            if (filcNodes == null)
            {
                return;
            }

            // iterate all filc nodes
            foreach (XmlElement filcNode in filcNodes)
            {
                // determine relation id
                var idVal = int.Parse(filcNode.GetAttribute("RelId"));
                // RelId n becomes the byte 1 << (n - 1), so the written values 1, 2, 3 and 4
                // become 1, 2, 4 and 8 and are read as bit positions. A result that is not one of
                // the four handled relations throws in GetFixedIndexLinkCollectionHandler.
                var relationId = (RelationIdentifier)((byte)(1 << (idVal - 1))); // IMPORTANT CONVERSION
                this.GetFixedIndexLinkCollectionHandler(relationId).ReadMetaInformation(filcNode);
            }
        }

        /// <summary>
        /// For each relation, collects the idents that this service has at a different index than
        /// serviceToCompare. Relations without registrations here are skipped, so idents that only
        /// the other side registers never appear.
        /// </summary>
        public IEnumerable<RefId> CompareMetaInformation(IFixedIndexLinkCollectionService serviceToCompare)
        {
            var result = new Siemens.Automation.Basics.Collections.Generic.PEList<RefId>();

            if (this.m_GlobalConstantLinkHandler.HasAnyLinks)
            {
                result.AddRange(
                    this.m_GlobalConstantLinkHandler.CompareFilcMetaInformation(
                        serviceToCompare.GetFixedIndexLinkCollectionHandler(RelationIdentifier.
                                                                                UserConstants)));
            }

            if (this.m_InstructionLinkHandler.HasAnyLinks)
            {
                result.AddRange(
                    this.m_InstructionLinkHandler.CompareFilcMetaInformation(
                        serviceToCompare.GetFixedIndexLinkCollectionHandler(RelationIdentifier.
                                                                                LibraryBlocks)));
            }

            if (this.m_SimpleAccessLinkHandler.HasAnyLinks)
            {
                result.AddRange(
                    this.m_SimpleAccessLinkHandler.CompareFilcMetaInformation(
                        serviceToCompare.GetFixedIndexLinkCollectionHandler(RelationIdentifier.Tags)));
            }

            if (this.m_TypeOperandLinkHandler.HasAnyLinks)
            {
                result.AddRange(
                    this.m_TypeOperandLinkHandler.CompareFilcMetaInformation(
                        serviceToCompare.GetFixedIndexLinkCollectionHandler(RelationIdentifier.UserObjects)));
            }

            return result;
        }

        #endregion

        /// <summary>
        /// True if any handler has a registered ident; objects linked without users do not count.
        /// </summary>
        public bool HasAnyLinks
        {
            get
            {
                return (this.m_GlobalConstantLinkHandler.HasAnyLinks || this.m_InstructionLinkHandler.HasAnyLinks
                        || this.m_SimpleAccessLinkHandler.HasAnyLinks || this.m_TypeOperandLinkHandler.HasAnyLinks);
            }
        }

        /// <summary>
        /// Only the constructor sets this false; every other write in this class sets it true.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Maps each of the four relations to its fixed handler; any other value throws
        /// IdentStorageManagerException.
        /// </summary>
        public IFixedIndexLinkCollectionHandler GetFixedIndexLinkCollectionHandler(RelationIdentifier relationId)
        {
            switch (relationId)
            {
                case RelationIdentifier.UserObjects:
                    {
                        return this.m_TypeOperandLinkHandler;
                    }
                case RelationIdentifier.LibraryBlocks:
                    {
                        return this.m_InstructionLinkHandler;
                    }
                case RelationIdentifier.Tags:
                    {
                        return this.m_SimpleAccessLinkHandler;
                    }
                case RelationIdentifier.UserConstants:
                    {
                        return this.m_GlobalConstantLinkHandler;
                    }
                default:
                    {
                        throw new IdentStorageManagerException("Unspecified RelationIdentfier found");
                    }
            }
        }

        /// <summary>
        /// Null when the handler reports a negative index, which lets
        /// GetOrCreate_IndexForExternalDependency tell an unlinked object apart.
        /// </summary>
        private FixedIndex GetIndex(IExternalObject externalObject, RelationIdentifier relationId)
        {
            FixedIndex result = null;

            var index = this.GetFixedIndexLinkCollectionHandler(relationId).GetIndexOfLinkedObject(externalObject);
            if (index >= 0)
            {
                result = FixedIndex.FromIndexAndRelation(relationId, index);
            }

            return result;
        }

        // handler
        private readonly IFixedIndexLinkCollectionHandler m_TypeOperandLinkHandler;
        private readonly IFixedIndexLinkCollectionHandler m_InstructionLinkHandler;
        private readonly IFixedIndexLinkCollectionHandler m_SimpleAccessLinkHandler;
        private readonly IFixedIndexLinkCollectionHandler m_GlobalConstantLinkHandler;
    }
}
