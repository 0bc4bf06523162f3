/*
 * Numbers eighteen startup mode names from 0 to 17, each with its own value, so Legacy (7),
 * LegacyStartup (8), PnStartupModeLegacy (12) and LegacyMode (16) do not compare equal.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Startup Mode attribute.</summary>
    public enum PnStartupMode
    {
        Accelerated = 0,
        Advanced = 1,
        AdvancedStartup = 2,
        ConfigurationTime = 3,
        Fast = 4,
        FastStartup = 5,
        Flat = 6,
        Legacy = 7,
        LegacyStartup = 8,
        MediumStartup = 9,
        Normal = 10,
        PnStartupModeAdvanced = 11,
        PnStartupModeLegacy = 12,
        PnStartupModeSystem = 13,
        the_advanced = 14,
        the_advanced_with_hand_shake = 15,
        LegacyMode = 16,
        OverwriteOnly = 17
    }
}
