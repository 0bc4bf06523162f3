/*
 * Serves as the base for descriptors that identify one signature by identifier name, signature
 * type, temp index, call number and array qualifier, with value equality on those fields.
 * Subclasses supply the creation range type and can add their own fields to equality through
 * EqualsInternal. Equality also requires both objects to have the same runtime type.
 * CreationRangeType is stored but takes no part in equality or hashing.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors
{
    /// <summary>
    /// Shows the type name, identifier, signature type, temp index and call number in the debugger.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {IdentifierName} {FailsafeBSignatureType} TI={TempIndex} CN={CallNumber}")]
    internal abstract class SignatureDescriptorBase : IEquatable<SignatureDescriptorBase>
    {
        public IArrayQualifier ArrayQualifier { get; }
        public int CallNumber { get; }
        public int TempIndex { get; }
        public FailsafeBSignatureType FailsafeBSignatureType { get; }
        public string IdentifierName { get; }


        /// <summary>
        /// Name and qualifier must be non-null because Equals and GetHashCode call methods on them
        /// without checks.
        /// </summary>
        protected SignatureDescriptorBase(string identifierName, FailsafeBSignatureType failsafeBSignatureType, int tempIndex, int callNumber, IArrayQualifier arrayQualifier, FailsafeBSignatureRangeType creationRangeType)
        {
            if (identifierName == null)
                throw new ArgumentNullException(nameof(identifierName));

            if (arrayQualifier == null)
                throw new ArgumentNullException(nameof(arrayQualifier));

            IdentifierName = identifierName;
            FailsafeBSignatureType = failsafeBSignatureType;
            TempIndex = tempIndex;
            CallNumber = callNumber;
            ArrayQualifier = arrayQualifier;

            CreationRangeType = creationRangeType;
        }


        public virtual bool Equals(SignatureDescriptorBase other)
        {
            // EqualsInternal runs last, so a subclass override only sees objects that already
            // match on every base field and have the same type.
            return other != null && TempIndex == other.TempIndex && FailsafeBSignatureType == other.FailsafeBSignatureType && CallNumber == other.CallNumber && IdentifierName.Equals(other.IdentifierName) && ArrayQualifier.Equals(other.ArrayQualifier) && other.GetType() == GetType() && EqualsInternal(other);
        }

        protected virtual bool EqualsInternal(SignatureDescriptorBase other)
        {
            // Default for subclasses with no extra identifying state.
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SignatureDescriptorBase);
        }
        public override int GetHashCode()
        {
            // Mixes the same fields Equals compares with prime weights, leaving out
            // CreationRangeType so objects that are equal always get the same hash.
            return TempIndex + 13 * (int)FailsafeBSignatureType + 31 * CallNumber + 179 * IdentifierName.GetHashCode() + ArrayQualifier.GetHashCode() * 1123;
        }
        public FailsafeBSignatureRangeType CreationRangeType { get; }
    }
}
