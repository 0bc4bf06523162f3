/*
 * Describes a persisted fixed signature. Temp index is 0, and the range defaults to definition
 * scope. Equality adds the fixed kind to the base checks on the local constant definition and
 * shared fields. Creating a signature wraps this descriptor and the value in a
 * PersistedFixedBSignature.
 */
using System.Diagnostics;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
#pragma warning disable S3261
   [DebuggerDisplay("{GetType().Name} {IdentifierName} {FailsafeBSignatureType} {FixedType}")]
   internal class PersistedFixedBSignatureDescriptor : PersistedSignatureDescriptorBase, IPersistedFixedBSignatureDescriptor
   {
      public FailsafeFixedBSignatureType FixedType { get; }

      /// <summary>
      /// The range parameter is optional and defaults to DefinitionScope. Note that the local
      /// constant definition comes before the array qualifier here, unlike the base constructor.
      /// </summary>
      public PersistedFixedBSignatureDescriptor(IPersistedSignatureDescriptorDeterminer descriptorDeterminer,
         string identifierName,
         FailsafeBSignatureType failsafeBSignatureType,
         FailsafeFixedBSignatureType fixedType,
         LocalConstantDefinition localConstantDefinition,
         IArrayQualifier arrayQualifier,
         Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType rangeType = Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType.DefinitionScope)
         : base(descriptorDeterminer, identifierName, failsafeBSignatureType, tempIndex: 0, arrayQualifier: arrayQualifier, creationRangeType: rangeType, localConstantDefinition: localConstantDefinition)
      {
         FixedType = fixedType;
      }

      /// <summary>
      /// Called by the base only after the local constant definitions have matched, so this adds
      /// only the FixedType check and rejects descriptors of other classes.
      /// </summary>
      protected override bool EqualsInternal(PersistedSignatureDescriptorBase descriptor)
      {
         return (descriptor is PersistedFixedBSignatureDescriptor castSignatureDescriptor)
                && FixedType == castSignatureDescriptor.FixedType;
      }

      protected override IPersistedBSignature CreateSignatureInternal(int bSignatureValue)
      {
         return new PersistedFixedBSignature(this, bSignatureValue);
      }
   }
}
