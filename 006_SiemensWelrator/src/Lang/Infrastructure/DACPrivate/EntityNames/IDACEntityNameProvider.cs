/*
 * Declares an older all-in-one contract that reports where an object sits (library scope, project
 * lib, offline, online or reference project) and gives its names, version and property adapters,
 * mostly as plain strings.
 */
namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames
{
    using System;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Marked obsolete, so any use compiles with a warning quoting this message; the name differs
    /// from IDacEntityNameProvider only in letter case, and C# treats the two as distinct types.
    /// </summary>
    [Obsolete("Will be replaced by IDacEntityNameProvider")]
    internal interface IDACEntityNameProvider
    {
        bool IsLibraryScope();
        bool IsOfflineProject();
        bool IsOnlineProject();
        bool IsReferenceProject();
        bool IsInProjectLib();
        bool HasLibraryRoot();
        bool HasDeviceData();

        /// <summary>
        /// Returns the version as a plain string, whereas IDacVersionedType returns it as a
        /// MultiLanguageString.
        /// </summary>
        string GetVersion();
        bool IsVersionedBlockInLib();

        bool IsMasterCopyInLib();

        string GetNameOfVersionObject();

        string GetNameOfGlobalLibraryRoot();

        bool IsTypeAndTypeIsInWork();

        IIECPLObject GetShortCaptionRelevantBlock(BlockClass blockType);

        string GetNameOfMasterCopyDataIfExists();

        IPropertyAdapter GetProperyAdapterForBlockNameProperty();

        IPropertyAdapter GetPropertyAdapterForVersionProperty();

        IPropertyAdapter GetPropertyAdapterForPLCName();

        IPropertyAdapter GetPropertyAdapterForUnitName();

        string GetNameOfUnitMasterCopy();

        string GetNameOfPlcMasterCopy();
    }
}
