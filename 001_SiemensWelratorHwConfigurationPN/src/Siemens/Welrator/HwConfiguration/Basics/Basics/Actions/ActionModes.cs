using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>What kind of action an action data belongs to.</summary>
    [Flags]
    public enum ActionModes : long
    {
        None = 0,
        Load = 1L << 0,
        Import = 1L << 1,
        ComponentImport = 1L << 2,
        ComponentCopy = 1L << 3,
        Paste = 1L << 4,
        CreatePaste = 1L << 5,
        Replace = 1L << 6,
        ModuleInit = 1L << 7,
        Copy = 1L << 8,
        Move = 1L << 9,
        Upload = 1L << 10,
        OfflineOnlineCompare = 1L << 11,
        // An object created by a create action, one dropped from the catalog.
        Create = 1L << 12,
        FromDrop = 1L << 13,
        NoAction = None,
        IsImport = Import,
        IsUpload = Upload,
        IsOfflineOnlineCompare = OfflineOnlineCompare
    }
}
