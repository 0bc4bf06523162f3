/*
 * Describes a persisted propagation expectation, identified only by its expectation index. The
 * identifier is empty, temp index is 0, it has no array qualifier and it uses definition scope.
 * Unlike the calculated propagation descriptor, it carries no functional signature.
 */
using System.Diagnostics;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
#pragma warning disable S3261
   [DebuggerDisplay("{GetType().Name} {IdentifierName} {FailsafeBSignatureType} EI={ExpectationIndex}")]
   internal class PersistedPropagationExpectationSignatureDescriptor : PersistedSignatureDescriptorBase, IPersistedPropagationExpectationSignatureDescriptor
   {
      public int ExpectationIndex { get; }

      /// <summary>
      /// Uses NoArrayQualifier, whereas the calculated propagation descriptor uses
      /// ArrayQualifier.Empty.
      /// </summary>
      public PersistedPropagationExpectationSignatureDescriptor(IPersistedSignatureDescriptorDeterminer descriptorDeterminer,
         int expectationIndex, LocalConstantDefinition localConstantDefinition)
         : base(descriptorDeterminer, string.Empty, FailsafeBSignatureType.Propagation, 0, BSignature.ArrayQualifier.NoArrayQualifier, Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType.DefinitionScope, localConstantDefinition)
      {
         ExpectationIndex = expectationIndex;
      }

      /// <summary>
      /// Adds the expectation index to the base checks; any other descriptor class fails the type
      /// test.
      /// </summary>
      protected override bool EqualsInternal(PersistedSignatureDescriptorBase other)
      {
         return (other is PersistedPropagationExpectationSignatureDescriptor castOther)
                && ExpectationIndex == castOther.ExpectationIndex;
      }

      protected override IPersistedBSignature CreateSignatureInternal(int bSignatureValue)
      {
         return new PersistedPropagationExpectationSignature(this, bSignatureValue);
      }
   }
}
