/*
 * Plain persisted descriptor that adds no fields and no equality rules of its own. When asked for
 * a signature, it wraps itself and the given value in a PersistedBSignature.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
#pragma warning disable S3261
   internal class PersistedBSignatureDescriptor : PersistedSignatureDescriptorBase
   {
      public PersistedBSignatureDescriptor(IPersistedSignatureDescriptorDeterminer descriptorDeterminer,
         string identifierName,
         FailsafeBSignatureType failsafeBSignatureType,
         int tempIndex,
         IArrayQualifier arrayQualifier,
         Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType creationRangeType,
         LocalConstantDefinition localConstantDefinition)
         : base(descriptorDeterminer, identifierName, failsafeBSignatureType, tempIndex, arrayQualifier, creationRangeType, localConstantDefinition)
      { }

      /// <summary>
      /// Reached through CreateSignature in the base class; each call returns a new object.
      /// </summary>
      protected override IPersistedBSignature CreateSignatureInternal(int bSignatureValue)
      {
         return new PersistedBSignature(this, bSignatureValue);
      }
   }
}
