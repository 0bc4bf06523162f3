/*
 * Looks up the B signature of one channel, identified by module bit address info, channel key and
 * sub-channel.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;



namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal interface IDriverBlocksBSignatureRepository
    {
        uint GetChannelBSignature(IDiverseModuleBitAddressInfo diverseModuleBitAddressInfo, ChannelCompositeKey channelKey, byte subChannel);
    }
}
