/*
 * Update time validation codes stored in a byte; Empty is zero and the default value.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    internal enum UpdateTimeError : byte
    {
        Empty,
        ValidationErrorUpdateTimeNotEqualSendClock,
        ValidationErrorUpdateTimeNotApplicable,
        ValidationErrorNoUpdateTime
    }
}
