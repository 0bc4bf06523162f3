/*
 * Immutable holder pairing one in/out first-last value with an array of per-channel values; the
 * array reference is stored as passed, not copied.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal class ChannelSignatures
    {
        public int InOutFirstLast { get; }
        public int[] ChannelInOuts { get; }

        public ChannelSignatures(int bInOutFirstLast, int[] channelInOuts)
        {
            InOutFirstLast = bInOutFirstLast;
            ChannelInOuts = channelInOuts;
        }
    }
}
