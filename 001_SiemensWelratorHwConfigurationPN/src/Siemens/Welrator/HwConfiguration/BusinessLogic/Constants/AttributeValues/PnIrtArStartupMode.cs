/*
 * Each of the eleven members has its own explicit number, from 0 for Advanced to 10 for
 * NWNB_strategies, so no two names share a value.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Irt Ar Startup Mode attribute.</summary>
    public enum PnIrtArStartupMode
    {
        Advanced = 0,
        Advanced_SMode_Active = 1,
        Advanced_SMode_NotActive = 2,
        Both = 3,
        CONNECTION_START_v1_1 = 4,
        ConnectOnce = 5,
        Legacy = 6,
        NonBlockingAr = 7,
        OnlineUpdateMode = 8,
        PnIrtArStartupModeV1 = 9,
        NWNB_strategies = 10
    }
}
