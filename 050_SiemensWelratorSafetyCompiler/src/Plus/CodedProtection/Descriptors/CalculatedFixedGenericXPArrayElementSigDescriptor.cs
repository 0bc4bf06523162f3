/*
 * A fixed descriptor that also stores a whole-number BSignature supplied by the caller. It adds
 * nothing to the identification bytes or to the inherited Equals, so BSignature plays no part in
 * either.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
   internal class CalculatedFixedGenericXPArrayElementSigDescriptor : CalculatedFixedSignatureDescriptor
   {
      public int BSignature { get; }

      public CalculatedFixedGenericXPArrayElementSigDescriptor(string blockName, string identifierName, FailsafeBSignatureType failsafeBSignatureType, FailsafeFixedBSignatureType fixedType, IArrayQualifier arrayQualifier, Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType creationRangeType, int bSignature)
         : base(blockName, identifierName, failsafeBSignatureType, fixedType, arrayQualifier, creationRangeType)
      {
         BSignature = bSignature;
      }
   }
}
