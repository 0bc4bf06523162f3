/*
 * A fixed descriptor for one element of a user array. It shifts the integrated value by the
 * element's index, and the index takes no part in equality or in the identification bytes.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
   internal class CalculatedFixedUserArrayElementSignatureDescriptor : CalculatedFixedSignatureDescriptor
   {
      private readonly int m_ArrayElementIndex;

      public CalculatedFixedUserArrayElementSignatureDescriptor(string blockName, string identifierName, FailsafeBSignatureType failsafeBSignatureType, FailsafeFixedBSignatureType fixedType, IArrayQualifier arrayQualifier, Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType creationRangeType, int arrayElementIndex)
         : base(blockName, identifierName, failsafeBSignatureType, fixedType, arrayQualifier, creationRangeType)
      {
         m_ArrayElementIndex = arrayElementIndex;
      }

      /// <summary>
      /// Returns an adjustment that subtracts the index, adding 0x7B35 when the subtraction would
      /// go below zero. Raw 10 with index 4 gives -4, so the sum is 6. Raw 3 with index 5 gives
      /// -5+0x7B35, so the sum is 0x7B35-2.
      /// </summary>
      public override int GetAdditionalIntegrationValue(int signatureValueRaw)
      {
         return signatureValueRaw - m_ArrayElementIndex < 0 ? -m_ArrayElementIndex + 0x7B35 // prevent wrap around
                                                            : -m_ArrayElementIndex;
      }
   }
}
