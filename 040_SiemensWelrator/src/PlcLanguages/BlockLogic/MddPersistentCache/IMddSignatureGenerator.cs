/*
 * Produces signature strings from either configuration type info or a stored description. It also
 * hands out a builder that assembles a signature from pieces of text.
 */
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface IMddSignatureGenerator
{
    string ComputeSignature(IConfigObjectTypeInfo typeInfo);

    string ComputeSignature(IMddPropertiesInternal mddProperties);

    ISignatureBuilder CreateSignatureBuilder();
}
