/*
 * Keeps the idents of one stored XML part in memory, keyed by RefId, reading them from the storage
 * object's payload only on first use and writing all of them back as a whole on Flush. Register
 * and deregister calls mark the part dirty and report it once to the storage manager, unless they
 * come from undo or redo. After undo or redo, the AddChanges methods compare the held idents with
 * storage to report deleted, created and changed idents, and FinalizeUndoRedo clears the dirty
 * flag. Reading and writing go through per-kind services from the ident service provider, chosen
 * by storage version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    /// <summary>
    /// One XML part of an ident container: the idents it holds, by RefId, read from and written to
    /// its storage object. The payload is an IdentXmlPart element (as a new part is created) with
    /// one element per ident, written and read by the ident XML services of the ident's kind.
    /// </summary>
    internal sealed class IdentXmlPart : IIdentXmlPart
    {
        /// <summary>
        /// Flush writes this as the root element; LoadIdents does not check the root's name and
        /// only walks its child elements.
        /// </summary>
        private const string c_PayloadRoot = "IdentXmlPart";

        /// <summary>
        /// Supplies the type factory for the type string serializer and the extraction interface
        /// for loading, and is set as the manager of each loaded ident.
        /// </summary>
        private readonly IBaseIdentManagerPrivate m_IdentManagerPrivate;
        private readonly IIdentServiceProvider m_IdentServiceProvider;
        private readonly ISplTypeSerializerFactory m_TypeSerializerFactory;
        /// <summary>
        /// May be null: LoadIdents increments it only through a null-conditional call.
        /// </summary>
        private readonly IdentManagerPerformanceCounter m_PerformanceCounter;

        // Null until the payload is read.
        private Dictionary<RefId, IIdentPrivate> m_Idents;

        internal IdentXmlPart(IPartStorageObject xmlPartStorageObject, IdentXmlStorageManager xmlStorageManager, IBaseIdentManagerPrivate identManagerPrivate,
            IIdentServiceProvider identServiceProvider, ISplTypeSerializerFactory typeSerializerFactory, IdentManagerPerformanceCounter performanceCounter)
        {
            // Only the storage object and the storage manager are required; the other dependencies
            // are stored as given.
            XmlPartStorageObject = xmlPartStorageObject ?? throw new ArgumentNullException(nameof(xmlPartStorageObject));
            XmlStorageManager = xmlStorageManager ?? throw new ArgumentNullException(nameof(xmlStorageManager));
            m_IdentManagerPrivate = identManagerPrivate;
            m_IdentServiceProvider = identServiceProvider;
            m_TypeSerializerFactory = typeSerializerFactory;
            m_PerformanceCounter = performanceCounter;
        }

        internal IPartStorageObject XmlPartStorageObject { get; }

        internal IdentXmlStorageManager XmlStorageManager { get; }

        /// <summary>
        /// Read from the storage object on every access; RegisterIdent and LoadIdents stamp each
        /// ident with this id.
        /// </summary>
        public XmlPartId PartId => XmlPartStorageObject.Id;

        public bool IsDirty { get; private set; }

        public IdentXmlPart_Meta Meta { get; } = new IdentXmlPart_Meta();

        internal bool IsDeleting => XmlPartStorageObject.IsDeleting;

        /// <summary>
        /// The length in bytes of the storage object's current payload stream.
        /// </summary>
        internal long XmlPayloadStorageSize_InBytes => XmlPartStorageObject.Payload.Length;

        public void SetDirty()
        {
            // Only a change from clean to dirty registers the part, so the manager gets each part
            // once per dirty period; Flush and FinalizeUndoRedo reset the flag, so the next change
            // registers it again.
            if (IsDirty)
            {
                return;
            }
            IsDirty = true;
            XmlStorageManager.RegisterDirtyPart(this);
        }

        public int GetElementCount()
        {
            // Counting loads the payload if it has not been read, so a count of zero can mean an
            // empty payload or a missing one.
            EnsureDataIsLoaded();
            return m_Idents.Count;
        }

        internal void EnsureDataIsLoaded()
        {
            // Loads once for the life of the part; AddChangesTo reads storage into a separate
            // dictionary and leaves this one as it is.
            if (m_Idents == null)
            {
                m_Idents = LoadIdents();
            }
        }

        internal IEnumerable<IIdent> AllIdents()
        {
            EnsureDataIsLoaded();
            // Returns the live value collection, so registering or deregistering while a caller
            // enumerates it makes the enumeration throw, as Dictionary enumerators do.
            return m_Idents.Values;
        }

        public IEnumerator<IIdent> GetEnumerator()
        {
            return AllIdents().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// A call from undo or redo leaves the part clean: the storage already holds the ident.
        /// </summary>
        public void RegisterIdent(IIdentPrivate ident, IfAlreadyRegisteredThen iart = IfAlreadyRegisteredThen.Throw, bool insideUndo = false)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            EnsureDataIsLoaded();
            // With JustSetXmlPartDirty a duplicate RefId does not throw; the new ident replaces
            // the one held under that RefId.
            if (m_Idents.ContainsKey(ident.RefId_Casted) && iart == IfAlreadyRegisteredThen.Throw)
            {
                throw new XmlPartStorageException("Ident with refId=" + ident.RefId + " is already registered in part " + PartId);
            }
            m_Idents[ident.RefId_Casted] = ident;
            // Stamping the part id keeps the rule that CheckConsistency tests: each held ident
            // refers back to this part.
            ident.StorageIdentifier.PartId = PartId;
            if (!insideUndo)
            {
                SetDirty();
            }
        }

        public void DeregisterIdent(IIdentPrivate ident, bool insideUndo)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            EnsureDataIsLoaded();
            // Remove returns false for a RefId that is not held, so such a call leaves the part
            // clean; the ident's stored part id is not cleared here.
            if (m_Idents.Remove(ident.RefId_Casted) && !insideUndo)
            {
                SetDirty();
            }
        }

        public IIdentPrivate IdentByRefId(RefId id)
        {
            // The same lookup as FindIdentByRefId, returning null instead of throwing when the
            // RefId is not held.
            return FindIdentByRefId(id, IfNotFoundThen.ReturnNull);
        }

        public IIdentPrivate FindIdentByRefId(RefId refId, IfNotFoundThen inet)
        {
            EnsureDataIsLoaded();
            if (m_Idents.TryGetValue(refId, out IIdentPrivate ident))
            {
                return ident;
            }
            if (inet == IfNotFoundThen.Throw)
            {
                throw new XmlPartStorageException("failed to find ident with refId=" + refId + " in part " + PartId);
            }
            return null;
        }

        internal void Delete(IfPartIsDirtyThen ipidt)
        {
            // With DoNothing a dirty part is deleted anyway, and changes not yet flushed are not
            // written.
            if (IsDirty && ipidt == IfPartIsDirtyThen.Throw)
            {
                throw new XmlPartStorageException("Cannot delete dirty part " + PartId);
            }
            XmlPartStorageObject.Delete();
        }

        internal void Detach()
        {
            XmlPartStorageObject.Detach();
        }

        /// <summary>
        /// Writes every ident of the part, each with its external link, into a new payload.
        /// </summary>
        internal void Flush(IIdentXmlStorageVersion payloadVersion)
        {
            EnsureDataIsLoaded();
            // One type string serializer is shared by every ident written into this payload.
            IImTypeStringSerializer typeStringSerializer = CreateTypeStringSerializer();
            MemoryStream stream = new MemoryStream();
            XmlWriter xmlWriter = stream.GetXmlWriter();
            xmlWriter.WriteStartElement(c_PayloadRoot);
            // Idents are written in the dictionary's enumeration order.
            foreach (IIdentPrivate ident in m_Idents.Values)
            {
                IStoreIdentBLToXmlPart writer = m_IdentServiceProvider.GetIdentXmlService<IStoreIdentBLToXmlPart>(ident.IdentBl, payloadVersion);
                // The external link is stored first because StoreIdent takes it as part of its
                // input.
                FixedIndex externalLink = writer.StoreExternalLink(ident, XmlStorageManager.FixedIndexLinkCollectionService);
                writer.StoreIdent(new RequiredDataAndServiceForStore(ident.IdentData, ident.IdentBl, xmlWriter, externalLink, typeStringSerializer));
            }
            xmlWriter.WriteEndElement();
            xmlWriter.Flush();
            // Rewinds the stream so that whoever reads the payload starts at the root element, not
            // at the end the writer left.
            stream.Seek(0L, SeekOrigin.Begin);
            XmlPartStorageObject.Payload = stream;
            XmlPartStorageObject.PayloadVersion = payloadVersion.StorageVersion;
            // Cleared only after the payload and its version are set, so a later change registers
            // the part as dirty again.
            IsDirty = false;
        }

        /// <summary>
        /// Undo or redo has restored the storage, so the part is no longer dirty.
        /// </summary>
        internal void FinalizeUndoRedo()
        {
            IsDirty = false;
        }

        /// <summary>
        /// Each ident held must be held under its own RefId and point back to this part.
        /// </summary>
        internal CheckResult CheckConsistency()
        {
            CheckResult result = new CheckResult();
            // A part that was never read holds nothing to check and yields an empty result.
            if (m_Idents == null)
            {
                return result;
            }
            foreach (KeyValuePair<RefId, IIdentPrivate> pair in m_Idents)
            {
                // A key that differs from the ident's own RefId means the ident was held under the
                // wrong key, so lookups by its real RefId miss it.
                if (!pair.Value.RefId_Casted.Equals(pair.Key))
                {
                    result.AddError("Part " + PartId + " holds ident refId=" + pair.Value.RefId + " under refId=" + pair.Key);
                }
                if (pair.Value.StorageIdentifier.PartId != PartId)
                {
                    result.AddError("Ident refId=" + pair.Value.RefId + " in part " + PartId + " refers to part " + pair.Value.StorageIdentifier.PartId);
                }
            }
            return result;
        }

        /// <summary>
        /// The part was deleted by undo or redo: every ident it held is deleted.
        /// </summary>
        internal void AddChangesDueToDeletionTo(XmlPartIdentChanges changes)
        {
            // A part that was never read reports no deleted idents.
            if (m_Idents == null)
            {
                return;
            }
            foreach (IIdentPrivate ident in m_Idents.Values)
            {
                changes.DeletedIdents.Add(ident);
            }
        }

        /// <summary>
        /// The part was created by undo or redo: every ident its storage holds is created.
        /// </summary>
        internal void AddChangesDueToCreationTo(XmlPartIdentChanges changes)
        {
            // Unlike deletion, creation reads the payload, since the created idents exist only in
            // storage.
            EnsureDataIsLoaded();
            foreach (IIdentPrivate ident in m_Idents.Values)
            {
                changes.CreateIdents.Add(ident);
            }
        }

        /// <summary>
        /// The part's storage was changed by undo or redo: the idents held are compared with the
        /// ones read again from storage. A part never read has nothing to compare; its next read
        /// sees the restored storage.
        /// </summary>
        internal void AddChangesTo(XmlPartIdentChanges changes)
        {
            if (m_Idents == null)
            {
                return;
            }
            // Example: with A and B held and B and C stored, A is reported deleted, B is compared,
            // and C is reported created.
            Dictionary<RefId, IIdentPrivate> storedIdents = LoadIdents();
            foreach (KeyValuePair<RefId, IIdentPrivate> pair in m_Idents)
            {
                if (!storedIdents.TryGetValue(pair.Key, out IIdentPrivate storedIdent))
                {
                    changes.DeletedIdents.Add(pair.Value);
                    continue;
                }
                // Uses the storage manager's current XML storage version, not the version of this
                // part's payload.
                ISynchronizeIdents synchronizer = m_IdentServiceProvider.GetIdentXmlService<ISynchronizeIdents>(pair.Value.IdentBl, IdentXmlStorageManager.GetXmlStorageVersion());
                IdentAttributes changeKinds = synchronizer.DetermineIdentChanges(storedIdent, pair.Value);
                // An ident counts as changed only when at least one attribute flag is set.
                if (changeKinds.HasAnyFlag())
                {
                    changes.ChangedIdents.Add(new XmlPartIdentChanges.XmlPartIdentChangeInfo(pair.Value, storedIdent, changeKinds));
                }
            }
            foreach (KeyValuePair<RefId, IIdentPrivate> pair in storedIdents.Where(p => !m_Idents.ContainsKey(p.Key)))
            {
                changes.CreateIdents.Add(pair.Value);
            }
        }

        private IImTypeStringSerializer CreateTypeStringSerializer()
        {
            return new ImTypeStringSerializer(m_IdentManagerPrivate.ImTypeFactory, m_TypeSerializerFactory.GetSerializer<ISplTypeStringSerializer>());
        }

        /// <summary>
        /// Each element below the payload root is one ident, named after its kind.
        /// </summary>
        private Dictionary<RefId, IIdentPrivate> LoadIdents()
        {
            // Counts every read, including the re-reads done by AddChangesTo.
            m_PerformanceCounter?.Increment(IdentManagerPerformanceCounter.Names.LoadIdents_FromIdentXmlPart);
            Dictionary<RefId, IIdentPrivate> idents = new Dictionary<RefId, IIdentPrivate>();
            Stream payload = XmlPartStorageObject.Payload;
            // A null or empty payload, such as that of a part with nothing stored, yields an empty
            // dictionary.
            if (payload == null || payload.Length == 0L)
            {
                return idents;
            }
            // The stored payload version picks the reader services that fit the format the payload
            // was written in.
            IIdentXmlStorageVersion version = IdentXmlStorageVersion.GetInstance(XmlPartStorageObject.PayloadVersion);
            IImTypeStringSerializer typeStringSerializer = CreateTypeStringSerializer();
            XElement root = XDocument.Load(payload.GetXmlReader()).Root;
            foreach (XElement element in root.Elements())
            {
                // The element's local name gives the ident's kind, which selects the reader
                // service.
                IdentBusinessLogics identBl = EnumConverter.Parse<IdentBusinessLogics>(element.Name.LocalName);
                ILoadIdentBLFromXml reader = m_IdentServiceProvider.GetIdentXmlService<ILoadIdentBLFromXml>(identBl, version);
                using (XmlReader xmlReader = element.CreateReader())
                {
                    IIdentPrivate ident = (IIdentPrivate)reader.Load(new RequiredDataAndServiceForLoad(xmlReader, XmlStorageManager.FixedIndexLinkCollectionService,
                        typeStringSerializer, identBl, m_IdentManagerPrivate.ExtractionInterface));
                    // Each loaded ident is bound to the manager and stamped with this part's id,
                    // as RegisterIdent does for registered ones.
                    ident.SetIdentManager(m_IdentManagerPrivate);
                    ident.StorageIdentifier.PartId = PartId;
                    // Dictionary.Add throws if the payload holds two idents with the same RefId.
                    idents.Add(ident.RefId_Casted, ident);
                }
            }
            return idents;
        }

        public override string ToString()
        {
            // Shows the part id, marked when the part holds unflushed changes.
            return "IdentXmlPart " + PartId + (IsDirty ? " (dirty)" : string.Empty);
        }
    }
}
