namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;

    /// <summary>
    /// Klasse um IDBs in einer Xml-Datei zu speichern/laden
    /// </summary>
    public class Persistency
    {
        #region Eigenschaften
        /// <summary>
        /// Gets or sets die Version der benutzten FPlugin.dll
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets die Anzahl an Knoten
        /// </summary>
        public int NodeCount { get; set; }

        /// <summary>
        /// Gets or sets die gespeicherten Daten
        /// </summary>
        public List<IDB> VariableData { get; set; }
        #endregion

        #region Konstruktors
        /// <summary>
        /// Initializes a new instance of the <see cref="Persistency"/> class.
        /// </summary>
        /// <param name="instances">Die IDBs, die gespeichert werden sollen.</param>
        /// <param name="iNodes">Die Anzahl an Knoten.</param>
        public Persistency(List<IIDB> instances, int iNodes)
        {
            // With a null list, VariableData stays null and NodeCount stays 0.
            if (instances == null)
            {
                return;
            }

            this.VariableData = new List<IDB>();
            foreach (var data in instances)
            {
                // Every entry must be an IDB; any other IIDB implementation makes this cast throw
                // InvalidCastException.
                this.VariableData.Add((IDB)data);
            }

            this.NodeCount = iNodes;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="Persistency"/> class from being created.
        /// </summary>
        private Persistency()
        {
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Speichert die übergebenen IDBs.
        /// </summary>
        /// <param name="sPathAndFileName">Der Pfad wo alles gespeichert werden soll.</param>
        private void Save(string sPathAndFileName)
        {
            // The version is stamped just before serializing, so every saved file records the
            // assembly that wrote it.
            this.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // Serializes this whole object, so all public read/write properties, including the IDB
            // list, end up in the file.
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            FileStream fileStream = null;
            try
            {
                fileStream = File.Create(sPathAndFileName);
                using (GZipStream compressionStream = new GZipStream(fileStream, CompressionMode.Compress))
                {
                    // Clearing the local hands ownership of the file stream to the GZipStream,
                    // which disposes it when the using block ends, so the finally block does not
                    // dispose it twice.
                    fileStream = null; // wird gleich von using disposed
                    serializer.Serialize(compressionStream, this);
                }
            }
            finally
            {
                // Still set only if GZipStream construction threw; then the file stream must be
                // closed here.
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Zeigt einen SaveDialog an und speichert.
        /// </summary>
        /// <returns>true, wenn etwas gespeichert wurde.</returns>
        public bool Save()
        {
            SaveFileDialog loSaveDialog = new SaveFileDialog();
            loSaveDialog.Title = "Analysedaten speichern";
            loSaveDialog.Filter = "gz files (*.gz)|*.gz|All files (*.*)|*.*";
            loSaveDialog.FileName = "OfflineAnalyse.gz";

            if (loSaveDialog.ShowDialog() == DialogResult.OK)
            {
                // Exceptions while writing propagate to the caller rather than yielding false.
                this.Save(loSaveDialog.FileName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Zeigt einen OpenDialog an und lädt die Datei.
        /// </summary>
        /// <returns>Die geladenen Daten. Null bei Fehler.</returns>
        public static Persistency Load()
        {
            OpenFileDialog loOpenDialog = new OpenFileDialog();
            loOpenDialog.Title = "Analysedaten laden";
            loOpenDialog.Filter = "gz files (*.gz)|*.gz|All files (*.*)|*.*";

            if (loOpenDialog.ShowDialog() == DialogResult.OK)
            {
                FileStream fileStream = null;
                try
                {
                    fileStream = File.OpenRead(loOpenDialog.FileName);
                    using (GZipStream uncompressedStream = new GZipStream(fileStream, CompressionMode.Decompress))
                    {
                        // Same handover as in Save: the GZipStream now owns the file stream, which
                        // stays unclosed in finally.
                        fileStream = null; // wird gleich von using disposed
                        XmlSerializer deSerializer = new XmlSerializer(typeof(Persistency));
                        // A file that is not gzip or not matching XML throws here; the exception
                        // propagates to the caller, so null is returned only when the dialog is
                        // cancelled.
                        return (Persistency)deSerializer.Deserialize(uncompressedStream);
                    }
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Dispose();
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
