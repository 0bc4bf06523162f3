namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Names the destination of an export; kept apart from the ExportFlags bit set.
    /// </summary>
    public enum ExportMode
    {
        Export,
        ExportInLibrary,
        Download,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        COMMON = 3,
        EditableStorage = 4,
        Library = 5,
        SaveToIFR = 6,
        Stand_Alone = 7,
        UserLibraryElementRootObject = 8,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Binary = 9,
        InstanceSpecificForDownloadAdvanced = 10,
    }
}
