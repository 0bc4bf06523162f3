/*
 * Contract mapping a diverse F-channel to the name and type of its channel block, both as strings.
 */
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IChannelBlockResolver
    {
        string GetChannelBlockName(IDiverseFChannel channel);
        string GetChannelBlockType(IDiverseFChannel channel);
    }
}
