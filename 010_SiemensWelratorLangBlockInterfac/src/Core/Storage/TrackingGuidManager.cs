using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Verwaltet das Tracking, also die Info darüber ob sich eine Struktur oder ein Baustein inhaltlich verändert hat.
    /// Wenn ein Objekt innerhalb der Projektnavigation kopiert wird, wird das eingebaute Tracking der ObjectFrame überschrieben.
    /// Ein zweites Mal kopiertes Objekt hat die selbe Id wie das vom ersten Kopiervorgang. Um hier in der Version des
    /// Schnitt-/Kopierguids was ändern zu können als Lösung: Notwendigkeit an led schicken: der Compiler muss jedes Objekt
    /// nach Ende des Kopiervorgangs 'resettet' werden. Reset wird aber in der ObjectFrame für sämtliche Objekttypen aufgerufen.
    /// Deshalb muss, wenn wir ein kopiertes Objekt vor uns haben, der Status überprüft werden. Wenn nun das Objekt kopiert
    /// worden ist, reset und ein neues versioningGuid im Zusammenhang mit einem neuen TrackingGuid zu generieren.
    /// </summary>
    internal sealed class TrackingGuidManager
    {
        #region private members

        /// <summary>
        /// Taken from the root at construction; every refresh and store goes through this manager's
        /// UpdateTrackingGuid flag and its Root's version data.
        /// </summary>
        private IStorageManager StorageManager { get; }

        /// <summary>
        /// Der Maximale speicherplatz für
        /// die bis zu 10 letzten TrackingGuids.
        /// </summary>
        private const int s_MaxHistoryCount = 10;

        /// <summary>
        /// Das aktuelle TrackingGuid
        /// </summary>
        private Guid m_CurrentTrackingGuid;

        /// <summary>
        /// Die Liste der bisherigen TrackingGuid
        /// </summary>
        private readonly Queue<Guid> m_TrackingHistory;

        #endregion

        #region constructors

        /// <summary>
        /// Konstruktor
        /// </summary>
        public TrackingGuidManager(IXmlPartRoot root)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }

            StorageManager = root.StorageManager;

            var rootData = root.VersionData;
            m_CurrentTrackingGuid = rootData.TrackingGuid;
            // The history is kept in memory and only written back by Store, so changes made here
            // reach the version data only after a new guid is assigned.
            m_TrackingHistory = ReadTrackingGuidHistory(rootData.TrackingHistory);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Liefert, sofern RefreshTrackingGuid vorher aufgerufen wurde, die aktuelle TrackingGuid.
        /// </summary>
        public Guid GetCurrentTrackingGuid(bool checkOnly)
        {
            // With checkOnly the stored guid is returned even if a refresh is pending, so callers
            // can read it without triggering a new assignment.
            if (!checkOnly)
            {
                RefreshTrackingGuid();
            }
            return m_CurrentTrackingGuid;
        }

        /// <summary>
        /// Generiert bei Bedarf neue TrackingGuid.
        /// </summary>
        public void RefreshTrackingGuid()
        {
            if (StorageManager.UpdateTrackingGuid)
            {
                AssignNewGuid();
            }
        }

        /// <summary>
        /// Prüft ob übergebene trackingGuid der Aktuellen entspricht
        /// </summary>
        public bool IsCurrentTrackingGuid(Guid trackingGuid)
        {
            // While a refresh is pending the current guid counts as stale, so no guid matches
            // until AssignNewGuid has run.
            return !StorageManager.UpdateTrackingGuid &&
                trackingGuid == m_CurrentTrackingGuid;
        }

        public bool ContainsTrackingGuid(Guid trackingGuid)
        {
            // Matches the current guid or any of the up to ten guids kept in the history.
            return IsCurrentTrackingGuid(trackingGuid) ||
                m_TrackingHistory.Contains(trackingGuid);
        }

        /// <summary>
        /// The blob is a flat run of 16-byte guids; null or empty input gives an empty queue rather
        /// than null.
        /// </summary>
        public static Queue<Guid> ReadTrackingGuidHistory(CoreBlob trackingHistory)
        {
            if ((trackingHistory == null) || (trackingHistory.Length == 0))
            {
                return new Queue<Guid>();
            }

            var stream = trackingHistory.GetStream();
            // Capacity is one slot per full 16 bytes, for example a 160-byte blob reserves 10
            // entries.
            var history = new Queue<Guid>((int) stream.Length / 16);
            using (var reader = new BinaryReader(stream))
            {
                byte[] data;
                // ReadBytes returns an empty array at end of stream, which ends the loop; a
                // trailing chunk shorter than 16 bytes would reach the Guid constructor, which
                // requires exactly 16 bytes.
                while ((data = reader.ReadBytes(16)).Length > 0)
                {
                    var curGuid = new Guid(data);
                    // Empty guids are dropped so that a zero-filled slot never counts as a known
                    // tracking state.
                    if (curGuid != Guid.Empty)
                    {
                        history.Enqueue(curGuid);
                    }
                }
            }
            return history;
        }

        public static void InitTrackingGuid(IInterfaceVersionData data)
        {
            // Starts a fresh tracking identity with an empty history, so nothing recorded for the
            // source object is carried over.
            data.TrackingGuid = Guid.NewGuid();
            data.TrackingHistory = new CoreBlob();
        }

        /// <summary>
        /// Rekursives Resetting der trackingGuids von Hand, da Structuren und FBs von sich aus
        /// nicht die Funktion ihrer Elemente zum Zurücksetzen des Trackings aufrufen.
        /// </summary>
        /// <param name="root">Objekt bei dem TrackingGuids gelöscht bzw. gesetzt werden</param>
        /// <param name="useIdOf">Id-basiertes Objekt, welches das Objekt aus vorhergehenden Kopiervorgang darstellt</param>
        /// <param name="isInstanceDb"></param>
        /// <param name="copyContext"></param>
        public static void ResetTrackingGuidInsideCopy(ICoreObject root, ICoreObject useIdOf, bool isInstanceDb, ICopyContext copyContext)
        {
            var rootData = InterfaceModelHelper.GetRootData(root);
            // Separate function blocks and source files keep their tracking unchanged on copy.
            if (InterfaceModelHelper.HasAny(rootData.Context,
                InterfaceContext.SeparateFunctionBlock | InterfaceContext.SourceFile))
            {
                return;
            }

            // Beim internen Kopieren des Sourcefiles wird nichts ersetzt,
            // bei der Quellcodedatei wird die Id der vorher kopierten Quellcodedatei ins SourceObjectID eingetragen,
            // damit bei mehreren Kopier-Vorgängen nicht immer die Id vom letzten Vorgang als Grundlage verwendet wird.
            if (!isInstanceDb)
            {
                if (useIdOf == null)
                {
                    rootData.SourceObjectID = null;
                }
                else
                {
                    rootData.SourceObjectID = useIdOf.Id.ToString();
                    // Das Bit CopyScheduled kann leider nicht im CopyObjectInitialUpdate gelöscht werden,
                    // weil der Unterbaum noch kopiert wird. Wir sind im Top-Down Modus
                    useIdOf.GetAttributeSet<IMakeData>().InterfaceState &= ~InterfaceState.CopyScheduled;
                }

                InitTrackingGuid(rootData);
            }

            // Externen-Container
            // wir ersetzen keine Refs auf Datentypen, die nicht  mit dem kopierten Baustein zusammenhängen, d.h. es gilt usingBlock==0
            foreach (var externalContainer in root.EnumerateAllExternals())
            {
                // Only externals not linked to a using block are handled; the others remain as
                // they are.
                if (externalContainer.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) == null)
                {
                    ICoreObject userIdOfExternal = externalContainer.GetLinkedBlock();
                    // A linked block that is not part of the current copy is not used as the id
                    // source, so the external's SourceObjectID is cleared.
                    if ((userIdOfExternal != null) && !copyContext.IsCopyObject(userIdOfExternal))
                    {
                        userIdOfExternal = null;
                    }

                    // InstanceDbs muessen bei der Kopie nicht neu generiert werden, da diese nicht vom Grundbaustein abhaengig sind.
                    ResetTrackingGuidInsideCopy(externalContainer, userIdOfExternal, false, copyContext);
                }
            }
        }

        public static void WriteToXml(XmlWriter writer, IInterfaceVersionData rootData)
        {
            writer.WriteStartElement("Tracking");

            writer.WriteAttribute("cur", rootData.TrackingGuid);

            // The history is decoded from the blob, so empty entries are not written out.
            var history = ReadTrackingGuidHistory(rootData.TrackingHistory);
            foreach (var histItem in history)
            {
                writer.WriteStartElement("History");
                writer.WriteAttribute("e", histItem);
                writer.WriteEndElement();
            }

            writer.WriteEndElement(); // Tracking
        }

        public static void ReadFromXml(XmlReader reader, IInterfaceVersionData rootData)
        {
            if (reader.Name != "Tracking")
            {
                // The reader must already be on the Tracking element; otherwise nothing is read
                // and rootData stays unchanged.
                return;
            }

            rootData.TrackingGuid = reader.ParseGuidAttribute("cur");

            var history = new Queue<Guid>();
            foreach (var child in reader.EnumerateSubElements())
            {
                if (child == "History")
                {
                    var guid = reader.ParseGuidAttribute("e");
                    if (guid != Guid.Empty)
                    {
                        history.Enqueue(guid);
                    }
                }
                // Every child element is skipped after it is read, including ones not named
                // History.
                reader.Skip();
            }
            // The history is stored as a blob, matching what ReadTrackingGuidHistory expects on
            // the next load.
            rootData.TrackingHistory = WriteHistoryToBlob(history);
        }

        #endregion

        #region private/internal members

        /// <summary>
        /// Schreibt die aktuelle TrackingGuid und die Liste der bisherigen TrackingGuids in die Versionsdaten.
        /// </summary>
        private void Store()
        {
            IInterfaceVersionData rootData = StorageManager.Root.VersionData;
            rootData.TrackingGuid = m_CurrentTrackingGuid;
            rootData.TrackingHistory = WriteHistoryToBlob(m_TrackingHistory);
        }

        /// <summary>
        /// Serialisiert die Guid-Liste in die Versionsdaten
        /// </summary>
        internal static CoreBlob WriteHistoryToBlob(Queue<Guid> history)
        {
            var blob = new CoreBlob();

            if (history == null || history.Count == 0)
            {
                return blob;
            }

            using (var writer = new BinaryWriter(blob.GetStream(default(BlobMode), FileAccess.Write)))
            {
                foreach (var item in history)
                {
                    writer.Write(item.ToByteArray());
                }
            }

            return blob;
        }

        /// <summary>
        /// Weist dem Tracking eine neue TrackingGuid zu.
        /// </summary>
        private void AssignNewGuid()
        {
            // Library blocks and instance DBs must keep their tracking guid, so the call throws
            // before any state changes.
            if (StorageManager.Declaration.IsLibraryBlockOrIDB)
            {
                throw new InvalidOperationException("trying to assign a new TrackingGuid to a lib element");
            }
            // The flag is reset first so the guid returned from here on counts as current for
            // IsCurrentTrackingGuid.
            StorageManager.UpdateTrackingGuid = false;

            if (m_CurrentTrackingGuid != Guid.Empty)
            {
                m_TrackingHistory.Enqueue(m_CurrentTrackingGuid);
            }
            // Alte aber immer noch eindeutige Guids aufheben

            while (m_TrackingHistory.Count > s_MaxHistoryCount)
            {
                // Keeps only the ten newest guids; for example, with ten stored plus the one just
                // queued, the oldest is dropped.
                m_TrackingHistory.Dequeue();
            }

            m_CurrentTrackingGuid = Guid.NewGuid();
            // Without Store the new guid and history would exist only in this instance.
            Store();
        }

        #endregion
    }
}
