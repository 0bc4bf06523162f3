namespace Siemens.TechTrace.Editor.Common.Constants
{
    /// <summary> Constants of all standard trace folder names.</summary>
    internal class TraceFolderNames
    {
        /// <summary>
        /// These strings are type identifiers and must not change, since other code matches folders
        /// by exact text.
        /// </summary>
        public const string TraceFolderData = "TraceFolderData"; // Trace-Folder

        public const string TraceRecordFolderData = "TraceRecordFolderData"; // Record-Folder in Trace

        public const string TraceCombinedRecordFolderData = "TraceCombinedRecordFolderData"; // Combined-Record-Folder in Trace

        public const string TraceMeasurementFolderData = "TraceMeasurementFolderData"; // Measurement-Folder in Trace

        public const string LttFolderData = "LttFolderData"; // Ltt-Folder

        public const string LttRecordFolderData = "LttRecordFolderData"; // Record-Folder in Ltt

        public const string TraceDistributedFolderData = "TraceDistributedFolderData"; //Distributed Trace Folder

        public const string TraceLttDistributedFolderData = "TraceLttDistributedFolderData"; //Distributed Ltt Folder

        public const string LttCombinedRecordFolderData = "LttCombinedRecordFolderData"; // Combined-Record-Folder in Ltt

        public const string LttCombinedFolderData = "LttCombinedFolderData"; // Combined Ltt-Folder

        public const string DistributedTraceFolderData = "DistributedTraceFolderData"; // Distributed Trace Folder

        public const string DistributedTraceMeasurementFolderData = "DistributedTraceMeasurementFolderData"; //Distributed Trace Measurement Folder

        public const string LttDistributedTraceFolderData = "LttDistributedTraceFolderData"; //Distributed Ltt Trace Folder

        public const string LttDistributedTraceMeasurementFolderData = "LttDistributedTraceMeasurementFolderData"; // Distributed Ltt Trace Measurement Folder

        /// <summary>
        /// Begins with a dot so it is appended to a project tree identifier for cut and paste.
        /// </summary>
        public const string SubFolder = ".Subfolder"; //ProjectTreeId for Cut/Paste
    }
}
