/*
 * Stores a compile unit's XML data blob in its ICompileUnitData attribute set and hides encryption
 * from callers. A unit whose language is GRAPH_ADDINFOS is unprotectable and its blob is stored
 * as-is. Any other unit is read through a cached decrypted copy, and its writes are encrypted
 * through the owning CompileUnit before being stored. Every XML write goes WorkingBlob, then
 * StoredBlob, then DirectWriteStoredBlob, which raises OnDataChanged when the stored blob differs;
 * the WorkingBlob setter also refreshes DataVersion from the XML root. The XmlWriter works in two
 * steps: get a writer, write to it, then set that same writer back to commit. Debug information
 * comes lazily from a linked object.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ModelAccess;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.SPL;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using System;
using System.Diagnostics;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    /// <summary>
    /// Encapsulate all access to data attributes for CompileUnit.
    /// </summary>
    internal sealed class CompileUnitDataAccess
    {
        /// <summary>
        /// The owner supplies encryption and decryption, the parent's know-how protection state,
        /// and the change events.
        /// </summary>
        private readonly CompileUnit m_CompileUnit;

        // Members 

        private ICompileUnitData DataAccess
        {
            // This is assigned once in the constructor from the core object's attribute set.
            get;
        }

        // cached references:
        private IDebugInformationData m_DebugDataAccess;     // Cached EA pointer to Debug Informations (may be NULL if there are none)

        // Properties

        private IDebugInformationData DebugDataAccess
        {
            get
            {
                // The link is looked up lazily. When there is no debug object the field stays
                // null, so the lookup is repeated on every access; ResetDebugInfo forces a fresh
                // lookup.
                if (m_DebugDataAccess == null)
                {
                    ICoreObject debugInfoObject = m_CompileUnit.CoreObject.GetLinkedObject(
                        CompileUnitData.CompileUnitToDebugInformations);
                    // debugInfoObject is null if there are no debug information
                    m_DebugDataAccess = (debugInfoObject != null) ? debugInfoObject.GetAttributeSet<IDebugInformationData>() : null;
                }
                return m_DebugDataAccess;
            }
        }

        internal bool IsUnProtectable
        {
            get { return m_IsUnProtectable; }
        }
        /// <summary>
        /// This is set in the constructor and changed only by the ProgrammingLanguage setter. It
        /// decides whether blobs pass through encryption and the decrypted-copy cache.
        /// </summary>
        private bool m_IsUnProtectable;          // Cached EA ProtectionState to identify, if the data must be encrypted / encrypted

        // Temporarly Xml writing access.

        // cached uncrypted data blob. This blob is for read access only. If Blob data must be changed, set workingBlob to a new blob.
        private CoreXmlBlob m_CachedBlob;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public XmlWriter XmlWriter
        {
            get
            {
                // Only one writer may be outstanding; a second get before the setter commits or
                // discards the first one throws. Data written goes into a fresh blob that does not
                // affect the stored data until it is committed.
                if (m_XmlWriter != null)
                {
                    throw new InvalidOperationException("A XmlWriter is already in use. XmlWriter must be set before a new writer can be requested.");
                }
                m_WriterBlob = new CoreXmlBlob();
                m_XmlWriter = m_WriterBlob.GetXmlWriter();
                return m_XmlWriter;
            }
            set
            {
                // Setting the writer commits unconditionally, even when the content is unchanged.
                SetXmlWriter(value, false);
            }
        }
        private XmlWriter m_XmlWriter;
        private CoreXmlBlob m_WriterBlob;

        private CoreXmlBlob WorkingBlob
        {
            get
            {
                // An unprotectable blob is returned as stored. A protected one is decrypted on
                // first access and cached until the setter, UpdateCachedBlob or EncryptData clears
                // the cache.
                if (m_IsUnProtectable)
                {
                    return StoredBlob;
                }
                else
                {
                    return m_CachedBlob ?? (m_CachedBlob = m_CompileUnit.DecryptCoreXmlBlob(StoredBlob));
                }
            }
            set
            {
                // The cache is dropped so the next read decrypts the newly stored value; the plain
                // value is encrypted by the StoredBlob setter.
                if (!m_IsUnProtectable)
                {
                    m_CachedBlob = null;
                }
                StoredBlob = value;
                // The version is read from the plain XML before encryption, because the encrypted
                // bytes have no readable root.
                DataVersion = GetVersionFromXmlRoot(value);
            }
        }
        
        private Version GetVersionFromXmlRoot(CoreXmlBlob coreXmlBlob)
        {
            // A null or empty blob gives version 0.0.0.0.
            if (coreXmlBlob == null || coreXmlBlob.Length == 0)
            {
                return new Version(0, 0, 0, 0);   // Invalid
            }
            using (XmlTextReader reader = coreXmlBlob.GetXmlReader())
            {
                Version result;
                // The version comes from the root element's Version attribute; for example,
                // Version="2.1" gives 2.1. If the attribute is missing or does not parse, the
                // result depends on whether the parent is know-how protected.
                if (reader.MoveToContent() == XmlNodeType.Element
                    && reader.MoveToAttribute("Version") && Version.TryParse(reader.Value, out result))
                {
                    return result;
                }
                return m_CompileUnit.Parent.IsKnowHowProtected ?
                                                        new Version(0, 0, 0, 1) :
                                                        new Version(1, 0, 0, 0);
            }
        }

        private CoreXmlBlob StoredBlob
        {
            get
            {
                return DataAccess.Data;
            }
            set
            {
                CoreXmlBlob coreXmlBlob = value;
                // Only protectable units are encrypted on write, and that encryption is delegated
                // to the owning CompileUnit.
                if (!m_IsUnProtectable)
                {
                    coreXmlBlob = m_CompileUnit.EncryptCoreXmlBlob(coreXmlBlob);
                }
                DirectWriteStoredBlob(coreXmlBlob);
            }
        }

        private void DirectWriteStoredBlob(CoreXmlBlob blob)
        {
            // The comparison is made before the write, so OnDataChanged fires only when the stored
            // blob actually differs.
            bool eventRequired = DataAccess.Data != blob;
            DataAccess.Data = blob;

            if (eventRequired)
            {
                m_CompileUnit.OnDataChanged(this, EventArgs.Empty);     
            }
        }

        public string Xml
        {
            get
            {
                CoreXmlBlob coreXmlBlob = WorkingBlob;
                // A missing or empty blob reads as an empty string.
                if (coreXmlBlob == null || coreXmlBlob.Length <= 0)
                {
                    return string.Empty;
                }
                XmlTextReader reader = coreXmlBlob.GetXmlReader();
                // MoveToContent skips the declaration and leading whitespace, so ReadOuterXml
                // returns the root element.
                reader.MoveToContent();
                return reader.ReadOuterXml();
            }
            set
            {
                SetXmlString(value, false);
            }
        }

        public XmlDocument XmlDocument
        {
            get
            {
                return WorkingBlob.LoadAsXmlDocument();
            }
            set
            {
                SetXmlDocument(value, false);
            }
        }

        public bool IsEmpty
        {
            get
            {
                // This tests the stored blob, which may be encrypted, not the decrypted working
                // copy.
                return StoredBlob == null || StoredBlob.Length == 0;
            }
        }


        internal CompileUnitDataAccess(ICoreObject coreObject, CompileUnit compileUnit)
        {
            m_CompileUnit = compileUnit;
            DataAccess = coreObject.GetAttributeSet<ICompileUnitData>();
            // GRAPH_ADDINFOS is the only language that makes a unit unprotectable at construction.
            m_IsUnProtectable = (DataAccess.ProgrammingLanguage == ProgrammingLanguage.GRAPH_ADDINFOS);
        }


        public void SetXmlWriter(XmlWriter value, bool onlySetWhenDifferent)
        {
            // The outstanding writer is closed first so its buffered output is flushed into
            // m_WriterBlob before that blob is committed.
            m_XmlWriter?.Close();
            // A null value discards the outstanding writer without committing what was written to
            // it.
            if (value != null)
            {
                // Only the writer handed out by the getter can be committed; any other writer
                // throws.
                if (m_XmlWriter == value)
                {
                    // With onlySetWhenDifferent, the blob is committed only if CompareTo reports a
                    // difference from the current working blob.
                    if (!onlySetWhenDifferent || m_WriterBlob.CompareTo(WorkingBlob) != 0)
                    {
                        WorkingBlob = m_WriterBlob;
                    }
                }
                else
                {
                    throw new ArgumentException("Don't know how to handle foreign XmlWriter", "value");
                }

            }
            // Clearing both fields lets the getter hand out a new writer.
            m_WriterBlob = null;
            m_XmlWriter = null;
        }

        public void SetXmlString(String value, bool onlySetWhenDifferent)
        {
            CoreXmlBlob coreXmlBlob = new CoreXmlBlob(value);
            // With onlySetWhenDifferent, an equal blob skips the write and so avoids the change
            // event and the version update.
            if (!onlySetWhenDifferent || !coreXmlBlob.Equals(WorkingBlob))
            {
                WorkingBlob = coreXmlBlob;
            }
        }

        public void SetXmlDocument(XmlDocument value, bool onlySetWhenDifferent)
        {
            CoreXmlBlob coreXmlBlob = new CoreXmlBlob();
            // The serialized document has no XML declaration and uses UTF-8 without a byte order
            // mark.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Encoding = new UTF8Encoding(false)
            };
            using (XmlWriter xmlStream = XmlWriter.Create(coreXmlBlob.GetStream(BlobMode.Write), settings))
            {
                // Disposing the writer at the end of the using block flushes it, so the blob is
                // complete before it is compared.
                value.Save(xmlStream);
            }
            if (!onlySetWhenDifferent || !coreXmlBlob.Equals(WorkingBlob))
            {
                WorkingBlob = coreXmlBlob;
            }
        }

        public XmlReader GetXmlReader()
        {
            return WorkingBlob.GetXmlReader();
        }


        internal void UpdateCachedBlob()
        {
            m_CachedBlob = null;
        }


        public bool EncryptData(IBlockCryptSession cryptSession)
        {
            if (m_IsUnProtectable)
            {
                throw new BlockLogicException("CompileUnit is not protectable. Do not call this method.");
            }
            // An empty stored blob counts as success without calling the session.
            if (StoredBlob.Length == 0)
            {
                return true;
            }
            CoreXmlBlob coreXmlBlob = cryptSession.EncryptCoreXmlBlob(StoredBlob);
            // When the session returns null, the method reports failure and leaves the stored data
            // unchanged.
            if (coreXmlBlob == null)
            {
                return false;
            }

            m_CachedBlob = null;
            // The encrypted result is written directly, because the StoredBlob setter would pass
            // it through the owner's encryption a second time.
            DirectWriteStoredBlob(coreXmlBlob);
            return true;
        }


        public bool DecryptData(IBlockCryptSession cryptSession)
        {
            if (m_IsUnProtectable)
            {
                throw new BlockLogicException("CompileUnit is not protectable. Do not call this method.");
            }
            if (StoredBlob.Length == 0)
            {
                // An empty stored blob again counts as success; a null result from the session
                // returns false without writing anything.
                return true;
            }
            CoreXmlBlob coreXmlBlob = cryptSession.DecryptCoreXmlBlob(StoredBlob);
            if (coreXmlBlob == null)
            {
                return false;
            }
            DirectWriteStoredBlob(coreXmlBlob);
            return true;
        }


        public CoreXmlBlob AdditionalData {
            get {
                return DataAccess.AdditionalData;
            }
            set {
                // The version update and the event both happen only when the new value differs;
                // the version is read from the new blob's root.
                bool eventRequired = DataAccess.AdditionalData != value;
                DataAccess.AdditionalData = value;

                if (eventRequired) {
                    AdditionalDataVersion = GetVersionFromXmlRoot(value);
                    m_CompileUnit.OnAdditionalDataChanged(this, EventArgs.Empty);
                }
            }
        }

        public Version AdditionalDataVersion {
            get {
                // Versions are kept in the attribute set in encoded form and converted on every
                // access.
                return VersionEncoding.DecodeVersion(DataAccess.AdditionalDataVersion);
            }
            set {
                DataAccess.AdditionalDataVersion = VersionEncoding.EncodeVersion(value);
            }
        }


        public CoreXmlBlob RawData {
            get {
                // RawData reads and writes the stored blob as-is, with no encryption, caching,
                // version update or change event.
                return DataAccess.Data;
            }
            set {
                DataAccess.Data = value;
            }
        }


        public Version DataVersion {
            get {
                return VersionEncoding.DecodeVersion(DataAccess.DataVersion);
            }
            set {
                DataAccess.DataVersion = VersionEncoding.EncodeVersion(value);
            }
        }

        public string ProgrammingContext {
            get {
                return DataAccess.ProgrammingContext;
            }
            set {
                DataAccess.ProgrammingContext = value;
            }
        }

        public ProgrammingLanguage ProgrammingLanguage {
            get {
                return DataAccess.ProgrammingLanguage;
            }
            set {
                bool languageChanged = DataAccess.ProgrammingLanguage != value;
                // Switching to GRAPH_ADDINFOS marks the data unprotectable, which a know-how
                // protected parent forbids. Switching to any other value clears the flag; an
                // unchanged value keeps it.
                if (languageChanged && value == ProgrammingLanguage.GRAPH_ADDINFOS) {
                    if (m_CompileUnit.Parent.IsKnowHowProtected)
                    {
                        throw new BlockLogicException("A already know-how protected CompileUnit can not be switch to GRAPH_ADDINFOS.");
                    }
                    m_IsUnProtectable = true;
                } else if (languageChanged) {
                    m_IsUnProtectable = false;
                }
                DataAccess.ProgrammingLanguage = value;
                // The event fires after the new language has been stored.
                if (languageChanged) {
                    m_CompileUnit.OnLanguageChanged(this, EventArgs.Empty);
                }
            }
        }

        public int NetId {
            get
            {
                // NetId is stored in the attribute set's RefID.
                return DataAccess.RefID;
            }
            set
            {
                DataAccess.RefID = value;
            }
        }


        public CoreXmlBlob DebugData {
            get {
                // This returns null when there is no debug information object. The setter below
                // requires that such an object exists.
                return DebugDataAccess?.Data;
            }
            set {
                DebugDataAccess.Data = value;
            }
        }

        public Version DebugDataVersion {
            get
            {
                if (DebugDataAccess != null)
                {
                    return VersionEncoding.DecodeVersion(DebugDataAccess.DataVersion);
                }
                // With no debug information, the version is a default Version, 0.0.
                return new Version();
            }
            set
            {
                DebugDataAccess.DataVersion = VersionEncoding.EncodeVersion(value);
            }
        }

        public void ResetDebugInfo() {
            // Dropping the cached pointer makes the next access resolve the debug link again.
            m_DebugDataAccess = null;
        }

    }
}
