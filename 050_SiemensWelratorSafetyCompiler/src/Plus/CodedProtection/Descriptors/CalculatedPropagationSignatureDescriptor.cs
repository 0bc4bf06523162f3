/*
 * Describes an expected propagation signature for a block. The identifier, type, temp index, call
 * number, array qualifier and range are all fixed, so only the block name, expectation index and
 * functional signature vary. These fields feed both Equals and the identification bytes.
 */
using System.IO;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
#pragma warning disable S3261
   internal class CalculatedPropagationSignatureDescriptor : CalculatedSignatureDescriptorBase, ICalculatedPropagationSignatureDescriptor
   {
      public int ExpectationIndex { get; }

      public ulong FunctionalSignature { get; }

      /// <summary>
      /// BinaryWriter writes the int as 4 bytes and the ulong as 8 bytes, followed by the
      /// "Propagation" marker.
      /// </summary>
      protected override void CollectDataSpecific(BinaryWriter writer)
      {
         writer.Write(ExpectationIndex);
         writer.Write('|');
         writer.Write(FunctionalSignature);
         writer.Write('|');
         writer.Write(nameof(FailsafeBSignatureType.Propagation));
      }

      /// <summary>
      /// Two descriptors match only when both the expectation index and the functional signature
      /// agree, on top of the base checks.
      /// </summary>
      public override bool Equals(SignatureDescriptorBase other)
      {
         return base.Equals(other)
            && other is CalculatedPropagationSignatureDescriptor castOther
            && castOther.ExpectationIndex == ExpectationIndex
            && castOther.FunctionalSignature == FunctionalSignature;
      }

      /// <summary>
      /// Callers cannot choose the type or identifier: these are always Propagation and
      /// "PropagationExpectation", with an empty array qualifier and definition scope.
      /// </summary>
      public CalculatedPropagationSignatureDescriptor(string blockName, int expectationIndex, ulong functionalSignature)
         : base(blockName, "PropagationExpectation", FailsafeBSignatureType.Propagation, tempIndex: 0, callNumber: 0, arrayQualifier: BSignature.ArrayQualifier.Empty, creationRangeType: Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType.DefinitionScope)
      {
         ExpectationIndex = expectationIndex;
         FunctionalSignature = functionalSignature;
      }
   }
}
