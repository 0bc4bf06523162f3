/*
 * Lookup contract returning a channel's B signature as uint from a module's bit address info, a
 * ChannelCompositeKey aliased from the core signature service, and a sub-channel byte.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using ChannelCompositeKey = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess.ChannelCompositeKey;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    internal interface IDriverBlocksBSignatureRepository
    {
        uint GetChannelBSignature(IDiverseModuleBitAddressInfo diverseModuleBitAddressInfo, ChannelCompositeKey channelKey, byte subChannel);
    }
}
