/*
 * Describes a fixed signature that will be calculated. Temp index and call number are pinned to 0,
 * so these descriptors differ only by block, name, array qualifier, type, range and fixed kind.
 * Equality adds FixedType to the base comparison.
 */
using System.IO;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
#pragma warning disable S3261
   internal class CalculatedFixedSignatureDescriptor : CalculatedSignatureDescriptorBase, ICalculatedFixedSignatureDescriptor
   {
      public FailsafeFixedBSignatureType FixedType { get; }

      public CalculatedFixedSignatureDescriptor(string blockName, string identifierName, FailsafeBSignatureType failsafeBSignatureType, FailsafeFixedBSignatureType fixedType, IArrayQualifier arrayQualifier, Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType creationRangeType)
         : base(blockName, identifierName, failsafeBSignatureType, tempIndex: 0, callNumber: 0, arrayQualifier: arrayQualifier, creationRangeType: creationRangeType)
      {
         FixedType = fixedType;
      }

      /// <summary>
      /// Both the base check and the type test must pass, so a descriptor of another class never
      /// matches even when their shared fields agree.
      /// </summary>
      public override bool Equals(SignatureDescriptorBase other)
      {
         return base.Equals(other)
            && other is CalculatedFixedSignatureDescriptor castOther
            && castOther.FixedType == FixedType;
      }

      /// <summary>
      /// Appends the fixed kind and then the literal "Fixed". The literal is written whatever
      /// FailsafeBSignatureType the constructor received; that type is written separately at the
      /// start of the data by the base class.
      /// </summary>
      protected override void CollectDataSpecific(BinaryWriter writer)
      {
         writer.Write(EnumToString.Get(FixedType));
         writer.Write('|');
         writer.Write(nameof(FailsafeBSignatureType.Fixed));
      }
   }
}
