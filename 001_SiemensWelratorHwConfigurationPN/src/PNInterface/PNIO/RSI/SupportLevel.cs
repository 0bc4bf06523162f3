/*
 * Levels of RSI support; None is zero and the default value.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.RSI
{
    public enum SupportLevel
    {
        None,
        RSI,
        RSIWithToggle
    }
}
