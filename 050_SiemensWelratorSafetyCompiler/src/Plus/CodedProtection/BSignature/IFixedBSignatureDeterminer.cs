/*
 * Maps an interface member to a fixed B signature type, with isInput separating input use from
 * other use.
 */
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal interface IFixedBSignatureDeterminer
    {
        FailsafeFixedBSignatureType GetFixedBSignatureTypeOf(IInterfaceMember member, bool isInput);
    }
}
