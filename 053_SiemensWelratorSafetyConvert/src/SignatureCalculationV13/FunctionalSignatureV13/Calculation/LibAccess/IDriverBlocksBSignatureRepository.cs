using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    internal interface IDriverBlocksBSignatureRepository
    {
        /// <summary>
        /// The subChannel byte selects the subchannel within the channel named by channelKey.
        /// </summary>
        uint GetChannelBSignature(IDiverseModuleBitAddressInfo diverseModuleBitAddressInfo, ChannelCompositeKey channelKey, byte subChannel);
    }
}
