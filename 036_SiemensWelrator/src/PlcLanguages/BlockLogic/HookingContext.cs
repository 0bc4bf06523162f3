namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Why a create, delete or change hook of a block runs (the action that created or removed it).
    /// </summary>
    public enum HookingContext
    {
        None,
        Default,
        Any,
        Instance,
        New,
        Insert,
        Delete,
        Import,
        UnitImport,
        ActionAtImportFromXml,
        CopyOrPasteObject,
        Upload,
        BlockUpload,
        Online,
        OB,
        FailSafe,
        Library,
        SIMATICLibrary,
        CreateSysLib,
        CreateBySyslibCopyOpen,
        CallCrossref,
        SpecialCreateDone,
        OpennessCreateActivity,
        OpennessFileLcRelevantAction,
    }
}
