namespace Siemens.Welrator.Safety.Compiler.Classic
{
    #region Enums

    /// <summary>
    /// Failsafe Blockfolder
    /// </summary>
    public enum FailsafeFolderCategory
    {
        /// <summary>
        /// Default, meaning that no failsafe folder is assigned.
        /// </summary>
        NoFolder,

        // "System"-folder
        SystemFolder,

        //
        // The following three values describe three subfolders of "System"
        //
        // Folder for username and password
        SystemSafetyFolder,

        // Folder for logfile and data for cross reference list
        SystemSafetyCompilerFolder
    } // FailsafeFolderCategory

    #endregion Enums

} // Siemens.Welrator.Safety.Compiler
