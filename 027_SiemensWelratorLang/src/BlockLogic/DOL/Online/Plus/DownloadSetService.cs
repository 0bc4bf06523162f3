/*
 * Keeps an XML log of download sets, each keyed by a download timestamp and listing the online IDs
 * that belong to it, and persists that log through an IDownloadSetStore. The in-memory log is
 * loaded from the store at construction and again at the start of each Add, and the whole element
 * is written back after Add and Clear. Each ID is stored as one DownloadItem element carrying a
 * Rid, TagTable or ProgramUnit attribute, and is parsed back into the matching OnlineID type for
 * lookups. While internal update is active, change notifications from the store trigger a reload,
 * so the cached log follows changes to the stored attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Xml.Linq;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    internal class DownloadSetService : IDownloadSetService, IDownloadSetEvent
    {
        #region Private Constants and Data Members

        /// <summary>
        /// In-memory copy of the stored log, replaced wholesale by Read and Clear and changed in
        /// place by Add before being written back; it is never null after construction because Read
        /// falls back to an empty DownloadLog element.
        /// </summary>
        private XElement m_DownloadLog;
        private readonly IDownloadSetStore m_Store;
        /// <summary>
        /// Written into the Version attribute of each newly created set; sets that already exist
        /// keep their version, since merging IDs into them does not touch it.
        /// </summary>
        private readonly double m_CurrentVersion = 1.0;
        /// <summary>
        /// Guards the store subscription so repeated activate or deactivate calls add or remove the
        /// handler at most once.
        /// </summary>
        private bool m_InternalUpdateActive;

        #endregion

        #region Constructor

        public DownloadSetService(IDownloadSetStore downloadSetStore)
        {
            m_Store = downloadSetStore ?? throw new ArgumentNullException("downloadSetStore");
            // Loading here makes a store whose folder is already deleted fail at construction with
            // InvalidOperationException.
            Read();
        }

        #endregion

        #region Public Methods and Constants

        /// <summary>
        /// Element and attribute names of the persisted XML: a DownloadLog root holds DownloadSet
        /// elements with DownloadTimeStamp and Version attributes, each holding DownloadItem
        /// children with one ID attribute.
        /// </summary>
        public const string DownloadLogElementName = "DownloadLog";
        public const string DownloadSetElementName = "DownloadSet";
        public const string DownloadItemElementName = "DownloadItem";
        public const string RidAttributeName = "Rid";
        public const string TagTableAttributeName = "TagTable";
        public const string ProgramUnitAttributeName = "ProgramUnit";
        public const string DownloadTimeStampAttributeName = "DownloadTimeStamp";
        public const string VersionAttributeName = "Version";

        public void Add(UInt64 downloadTimeStamp, IEnumerable<OnlineID> idList)
        {
            // A timestamp of zero is rejected before anything is read or written.
            if (downloadTimeStamp == 0)
            {
                throw new BlockLogicException("wrong timestamp can't be added to DownloadSets");
            }

            // Reloading first makes the merge work on the latest stored log rather than a stale
            // copy; Write then replaces the stored attribute with the merged result.
            Read();

            var downloadSetElement = GetDownloadSet(downloadTimeStamp);
            if (downloadSetElement != null)
            {
                // For an existing set only IDs not already present are appended, so adding the
                // same list twice leaves one item per ID.
                AddRidsToDownloadSet(downloadSetElement, idList);
            }
            else
            {
                // For a new set every ID in the list is written, including repeats within the list
                // itself.
                m_DownloadLog.Add(CreateDownloadSet(downloadTimeStamp, idList));
            }
            Write();
        }

        /// <summary>
        /// Works on the cached log without reloading, so it reflects the store only as of the last
        /// Read. Each item is parsed back to an OnlineID and compared with Equals, so a match
        /// depends on the ID type's equality.
        /// </summary>
        public bool Contains(UInt64 downloadTimeStamp, OnlineID id)
        {
            var downloadSet = GetDownloadSet(downloadTimeStamp);

            if (downloadSet == null || id == null)
            {
                return false;
            }

            foreach (var downloadSetItem in downloadSet.Elements())
            {
                if (id.Equals(ConvertDownloadSetItemToOnlineId(downloadSetItem)))
                {
                    return true;
                }
            }
            return false;
        }

        public void Clear()
        {
            // Replaces the log with an empty root and overwrites the stored attribute, dropping
            // every set.
            m_DownloadLog = new XElement(DownloadLogElementName);
            Write();
        }

        #endregion

        #region Explicit Interface Implementation

        /// <summary>
        /// Subscribes OnAttributeChanged to the store so each change of the stored log reloads the
        /// cache; the factory calls this right after creating a service.
        /// </summary>
        void IDownloadSetEvent.ActivateInternalUpdate()
        {
            if (m_InternalUpdateActive)
            {
                return;
            }

            m_InternalUpdateActive = true;
            m_Store.AttributeChanged += OnAttributeChanged;
        }

        /// <summary>
        /// Detaches from the store; the factory calls this for each cached service when it
        /// detaches.
        /// </summary>
        void IDownloadSetEvent.DeactivateInternalUpdate()
        {
            if (!m_InternalUpdateActive)
            {
                return;
            }

            m_InternalUpdateActive = false;
            m_Store.AttributeChanged -= OnAttributeChanged;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Builds a DownloadSet with one DownloadItem per ID in list order; the element is returned
        /// only, not added to the log or persisted.
        /// </summary>
        internal XElement CreateDownloadSet(UInt64 downloadTimeStamp, IEnumerable<OnlineID> ridList)
        {
            if (ridList == null)
            {
                throw new ArgumentNullException("ridList");
            }

            var downloadSet = new XElement(DownloadSetElementName);
            ridList.ForEach(rid =>
            {
                var downloadItem = new XElement(DownloadItemElementName);
                WriteOnlineIdAttribute(downloadItem, rid);
                downloadSet.Add(downloadItem);
            });

            // The timestamp is stored as decimal text, e.g. 1234 becomes "1234", which is the form
            // GetDownloadSet compares against.
            downloadSet.SetAttributeValue(DownloadTimeStampAttributeName, Convert.ToString(downloadTimeStamp));
            downloadSet.SetAttributeValue(VersionAttributeName, m_CurrentVersion);
            return downloadSet;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs when the store reports that the DownloadLog attribute changed, replacing the cache
        /// with the stored log.
        /// </summary>
        private void OnAttributeChanged(object sender, EventArgs args)
        {
            Read();
        }

        private void Read()
        {
            if (!m_Store.IsValid)
            {
                throw new InvalidOperationException("DowloadSetService is initialized with a deleted object. Create a new DownloadSetService with a valid target.");
            }

            // A null result from the store is treated as an empty log.
            m_DownloadLog = m_Store.GetDownloadLog() ?? new XElement(DownloadLogElementName);
        }

        private bool Write()
        {
            if (!m_Store.IsValid)
            {
                throw new InvalidOperationException("DowloadSetService is initialized with a deleted object. Create a new DownloadSetService with a valid target.");
            }
            // The store returns false when the folder has no expando attribute set and nothing was
            // saved.
            return m_Store.SetDownloadLog(m_DownloadLog);
        }

        private void AddRidsToDownloadSet(XElement downloadSet, IEnumerable<OnlineID> idList)
        {
            if (downloadSet == null)
            {
                throw new ArgumentNullException("downloadSet");
            }

            // Existing items are parsed once; items without a known ID attribute parse to null and
            // are dropped, and Contains on the list uses the ID types' Equals.
            var currentIds = downloadSet.Elements().Select(ConvertDownloadSetItemToOnlineId).Where(x => x != null).ToList();

            foreach (var id in idList)
            {
                if (!currentIds.Contains(id))
                {
                    var downloadItem = new XElement(DownloadItemElementName);
                    WriteOnlineIdAttribute(downloadItem, id);
                    downloadSet.Add(downloadItem);
                }
            }
        }

        /// <summary>
        /// Reverses the write format: Rid is parsed as hexadecimal, e.g. "1a" becomes OnlineRid 26,
        /// while tag table and program unit values are taken as text. Attributes are checked in the
        /// order Rid, TagTable, ProgramUnit, and an item with none of them yields null.
        /// </summary>
        private static OnlineID ConvertDownloadSetItemToOnlineId(XElement downloadSetItem)
        {
            var ridAttribute = downloadSetItem.Attribute(RidAttributeName);
            if (ridAttribute != null)
            {
                return new OnlineRid(Convert.ToUInt32(ridAttribute.Value, 16));
            }

            var tagTableAttribute = downloadSetItem.Attribute(TagTableAttributeName);
            if (tagTableAttribute != null)
            {
                return new TagTableID(tagTableAttribute.Value, "");
            }

            var programUnitAttribute = downloadSetItem.Attribute(ProgramUnitAttributeName);
            if (programUnitAttribute != null)
            {
                return new UnitID(programUnitAttribute.Value);
            }
            return null;
        }

        private XElement GetDownloadSet(UInt64 downloadTimeStamp)
        {
            // Compares the stored attribute text with the decimal string of the timestamp and
            // returns the first matching set, or null.
            return m_DownloadLog.Elements().FirstOrDefault(downloadSet => downloadSet.Attribute(DownloadTimeStampAttributeName).Value == Convert.ToString(downloadTimeStamp));
        }

        private void WriteOnlineIdAttribute(XElement downloadItem, OnlineID id)
        {
            // Dispatches on the runtime type; any other OnlineID type leaves the item without an
            // ID attribute.
            if (id is OnlineRid rid)
            {
                WriteOnlineRidAttribute(downloadItem, rid);
            }
            else if (id is TagTableID tagTableId)
            {
                WriteTagTableIdAttribute(downloadItem, tagTableId);
            }
            else if (id is UnitID programUnitId)
            {
                WriteProgramUnitIdAttribute(downloadItem, programUnitId);
            }
        }

        private void WriteOnlineRidAttribute(XElement downloadItem, OnlineRid rid)
        {
            downloadItem.SetAttributeValue(RidAttributeName, GetOnlineIdPeristenceValue(rid));
        }

        private void WriteTagTableIdAttribute(XElement downloadItem, TagTableID id)
        {
            downloadItem.SetAttributeValue(TagTableAttributeName, GetOnlineIdPeristenceValue(id));
        }

        private void WriteProgramUnitIdAttribute(XElement downloadItem, UnitID id)
        {
            downloadItem.SetAttributeValue(ProgramUnitAttributeName, GetOnlineIdPeristenceValue(id));
        }

        private string GetOnlineIdPeristenceValue(OnlineID id)
        {
            if (id is OnlineRid rid)
            {
                // Rid values are written as lower-case hex without prefix, e.g. 255 becomes "ff",
                // matching the base-16 parse used when reading.
                return Convert.ToString((UInt32)rid, 16);
            }
            else if (id is TagTableID)
            {
                // Tag table and unit IDs are persisted as their ToString text, which the reader
                // passes back into their constructors.
                return id.ToString();
            }
            else if (id is UnitID)
            {
                return id.ToString();
            }
            return string.Empty;
        }

        #endregion
    }
}
