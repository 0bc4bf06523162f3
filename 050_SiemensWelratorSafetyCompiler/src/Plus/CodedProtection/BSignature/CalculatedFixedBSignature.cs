/*
 * Adds the fixed-signature kind to a calculated signature by keeping the descriptor typed as
 * fixed. The value, and whether it is doubled, still come from the base class.
 */
using System.Threading.Tasks;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
   internal class CalculatedFixedBSignature : CalculatedBSignature, IFixedBSignature
   {
      private readonly ICalculatedFixedSignatureDescriptor m_Descriptor;

      public FailsafeFixedBSignatureType FixedType => m_Descriptor.FixedType;

      public CalculatedFixedBSignature(ICalculatedFixedSignatureDescriptor descriptor, Task<int> signatureValue)
         : base(descriptor, signatureValue)
      {
         m_Descriptor = descriptor;
      }
   }
}
