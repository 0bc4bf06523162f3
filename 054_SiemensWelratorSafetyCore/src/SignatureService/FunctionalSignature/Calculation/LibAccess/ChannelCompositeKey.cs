/*
 * Immutable key made of a ProfisafeDataType value and two flags, with value equality over all
 * three fields so it can index dictionaries or sets. CreateKey is only a static shorthand for the
 * constructor.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal class ChannelCompositeKey : IEquatable<ChannelCompositeKey>
    {
        public ProfisafeDataType DataType { get; }
        public bool IsQualifier { get; }
        public bool HasChannelPassivation { get; }

        public ChannelCompositeKey(ProfisafeDataType dataType, bool isQualifier, bool hasChannelPassivation)
        {
            DataType = dataType;
            IsQualifier = isQualifier;
            HasChannelPassivation = hasChannelPassivation;
        }

        public static ChannelCompositeKey CreateKey(ProfisafeDataType dataType, bool isQualifier, bool hasChannelPassivation)
        {
            return new ChannelCompositeKey(dataType, isQualifier, hasChannelPassivation);
        }

        public override bool Equals(object obj)
        {
            ChannelCompositeKey other = obj as ChannelCompositeKey;
            // A null or non-key argument yields false here, whereas the typed overload throws on
            // null.
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than ^, so each part is scaled before the XOR. A true
            // flag hashes to 1, so IsQualifier true contributes 17 and HasChannelPassivation true
            // contributes 23.
            return DataType.GetHashCode() * 13 ^ IsQualifier.GetHashCode() * 17 ^ HasChannelPassivation.GetHashCode() * 23;
        }

        public bool Equals(ChannelCompositeKey other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            return other.DataType == DataType && other.IsQualifier == IsQualifier && other.HasChannelPassivation == HasChannelPassivation;
        }
    }
}
