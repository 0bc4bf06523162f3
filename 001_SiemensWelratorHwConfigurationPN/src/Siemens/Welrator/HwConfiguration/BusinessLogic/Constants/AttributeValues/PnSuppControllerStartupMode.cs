/*
 * Gives eleven names their own numbers from 0 to 10, so the legacy spellings Legacy,
 * LegacyStartup, LegacyStartupMode and PnSuppControllerStartupModeLegacy are four distinct values
 * (4, 6, 7 and 9).
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Supp Controller Startup Mode attribute.</summary>
    public enum PnSuppControllerStartupMode
    {
        Advanced = 0,
        AdvancedHandshake = 1,
        AdvancedStartup = 2,
        Basic = 3,
        Legacy = 4,
        LegacyOrAdvancedStartupMode = 5,
        LegacyStartup = 6,
        LegacyStartupMode = 7,
        PnSuppControllerStartupModeAdvanced = 8,
        PnSuppControllerStartupModeLegacy = 9,
        PnSuppControllerStartupModeSystem = 10
    }
}
