/*
 * Base class for descriptors that pair a signature with a local constant definition. The
 * constructor requires both a determiner and a definition, and fixes call number at 0. Equality is
 * checked in steps: the other descriptor must be persisted, must have an equal local constant
 * definition, and must then pass the subclass overload. Subclasses supply the factory that turns a
 * value into a concrete signature.
 */
using System;
using System.Diagnostics;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
#pragma warning disable S3261
#pragma warning disable 660
   [DebuggerDisplay("{GetType().Name} {IdentifierName} {FailsafeBSignatureType} TI={TempIndex} CN={CallNumber}")]
   internal abstract class PersistedSignatureDescriptorBase : SignatureDescriptorBase, IPersistedBSignatureDescriptor
   {
      /// <summary>
      /// Changed after construction only by ChangeLocalConstantName.
      /// </summary>
      public LocalConstantDefinition LocalConstantDefinition { get; private set; }

      protected PersistedSignatureDescriptorBase(IPersistedSignatureDescriptorDeterminer descriptorDeterminer, string identifierName,
         FailsafeBSignatureType failsafeBSignatureType, int tempIndex, IArrayQualifier arrayQualifier,
         Siemens.Welrator.Safety.Interface.FailsafeBSignatureRangeType creationRangeType, LocalConstantDefinition localConstantDefinition)
         : base(identifierName, failsafeBSignatureType: failsafeBSignatureType, tempIndex: tempIndex, callNumber: 0, arrayQualifier: arrayQualifier, creationRangeType: creationRangeType)
      {
         if (descriptorDeterminer == null)
         {
            throw new ArgumentNullException(nameof(descriptorDeterminer));
         }
         if (localConstantDefinition == null)
         {
            throw new ArgumentNullException(nameof(localConstantDefinition));
         }

         DescriptorDeterminer = descriptorDeterminer;
         LocalConstantDefinition = localConstantDefinition;
      }

      protected override bool EqualsInternal(SignatureDescriptorBase other)
      {
         return other is PersistedSignatureDescriptorBase castOther
                && castOther.LocalConstantDefinition.Equals(LocalConstantDefinition)
                && EqualsInternal(castOther);
      }

      /// <summary>
      /// The default accepts any persisted descriptor; subclasses narrow this to their own type and
      /// fields.
      /// </summary>
      protected virtual bool EqualsInternal(PersistedSignatureDescriptorBase persistedSignatureDescriptor)
      {
         return true;
      }

      /// <summary>
      /// Scales the base hash by 10151 without mixing in the local constant definition or any
      /// subclass fields.
      /// </summary>
      public override int GetHashCode()
      {
         return base.GetHashCode() * 10151;
      }

      /// <summary>
      /// Always throws: a descriptor holds no value, so values are set when a signature is created.
      /// </summary>
      public void ChangeBSignatureValue(int value)
      {
         throw new InvalidOperationException("SignatureDescriptor does not have a value to change.");
      }

      /// <summary>
      /// Replaces the definition with a new one, which changes the result of later equality checks
      /// against other descriptors.
      /// </summary>
      public void ChangeLocalConstantName(string localConstantName)
      {
         LocalConstantDefinition = LocalConstantDefinition.CreateDefinition(localConstantName);
      }

      public IPersistedSignatureDescriptorDeterminer DescriptorDeterminer { get; }

      /// <summary>
      /// Forwards to the subclass factory.
      /// </summary>
      public IPersistedBSignature CreateSignature(int bSignatureValue)
      {
         return CreateSignatureInternal(bSignatureValue);
      }

      protected abstract IPersistedBSignature CreateSignatureInternal(int bSignatureValue);
   }
}
