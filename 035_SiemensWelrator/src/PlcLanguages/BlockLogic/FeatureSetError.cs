using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Bit flags, so one check can report several feature-set problems at once; None means the
    /// check passed.
    /// </summary>
    [PublicUse]
    [Flags]
    public enum FeatureSetError
    {
        None = 0,
        Library = 1,
        Convert = 2,
        WrongEdition = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one; no error, Ok and NoError, is
        // None, as the provider starts from it and ors the errors in; those the callers test as bits have free bits).
        InvalidVersion = 0x10,
        OfflineUnsupportedTIA = 6,
        Ok = None,
        UnsupportedFLGFeatures = 8,
        WarningFlag = 0x20,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        NoError = None,
        GlobalLibMaster = 0x40,
        // The provider ors these in beside GlobalLibMaster: free bits of their own (as 11 and 12 they set Library,
        // Convert and UnsupportedFLGFeatures, and together read as TargetProtocolVersionDeprecated).
        TargetVersion = 0x80,
        ProjectConversion = 0x100,
        TargetProtocolVersionOutdated = 13,
        PluginDestroyed = 14,
        TargetProtocolVersionDeprecated = 15,
    }
}
