/*
 * Derives B-signature values from a descriptor's identification data. Calculate returns the preset
 * value of a fixed generic array-element descriptor as it is. For any other descriptor, the
 * identification data passes through the identification CRC-64 and is then scrambled. The result
 * is folded into the range registered for the descriptor's creation range type, and the
 * descriptor's additional integration value is added on top. Ranges are validated once in the
 * constructor, so calculation only has to find the matching one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature
{
    internal class FailsafeBSignatureCalculator : IFailsafeBSignatureCalculator
    {
        private readonly IScramble64 m_Scrambler;
        private readonly ICrc64 m_Crc64;
        /// <summary>
        /// Holds at most one usable range per range type: a duplicate type makes SingleOrDefault in
        /// CalculateWithCrc throw InvalidOperationException, but only when that type is asked for.
        /// </summary>
        private readonly List<IFailsafeBSignatureRange> m_Ranges;

        public FailsafeBSignatureCalculator(IEnumerable<IFailsafeBSignatureRange> ranges)
        {
            m_Scrambler = new Scramble64();
            m_Crc64 = Crc64.IdentificationCrc64;
            m_Ranges = new List<IFailsafeBSignatureRange>();
            foreach (var range in ranges)
            {
                ValidateRange(range);
                m_Ranges.Add(range);
            }
        }

        private void ValidateRange(IFailsafeBSignatureRange range)
        {
            // A lower bound of at least 1 keeps the smallest folded value, which is the lower
            // bound itself, above zero.
            if (range.LowerBoundIncluded < 1)
            {
                throw new ArgumentOutOfRangeException(range.FailsafeBSignatureRangeType
                    + " the lower bound is below 1. This can lead to BSignature-Values = 0. This state is forbidden by the Safety Design!");
            }
            // Upper must exceed lower so that the modulus in CalculateWithCrc is at least 1.
            if (range.LowerBoundIncluded >= range.UpperBoundIncluded)
            {
                throw new ArgumentOutOfRangeException(range.FailsafeBSignatureRangeType
                    + " the lower bound equals or is greater than the upper bound. This could lead to DividedByZeroExceptions or invalid B-Signatures");
            }
        }

        public int Calculate(ICalculatedSignatureDescriptor calculatedSignatureDescriptor)
        {
            // Descriptors of this type carry a preset B-signature, which is returned without CRC,
            // range folding or additional value.
            var intDescriptor = calculatedSignatureDescriptor as CalculatedFixedGenericXPArrayElementSigDescriptor;
            if(intDescriptor != null)
            {
                return intDescriptor.BSignature;
            }
            return CalculateWithCrc(m_Crc64.Calculate(calculatedSignatureDescriptor.GetIdentificationData()), calculatedSignatureDescriptor);
        }

        private int CalculateWithCrc(ulong crc, ICalculatedSignatureDescriptor calculatedSignatureDescriptor)
        {
            var scrambledVal = m_Scrambler.Scramble(crc);
            var range =
                m_Ranges.SingleOrDefault(
                    p => p.FailsafeBSignatureRangeType == calculatedSignatureDescriptor.CreationRangeType);
            // A range type with no registered range is reported as an ArgumentException naming the
            // type.
            if (range == null)
                throw new ArgumentException(string.Format("BSignature for type {0} doesn't exist",
                    calculatedSignatureDescriptor.CreationRangeType));
            // Example: with lower 10 and upper 20 this computes scrambled % 10 + 10, giving a
            // value from 10 to 19, so the upper bound itself is never produced. The difference of
            // two validated shorts is positive, so the cast to ulong is exact.
            var integerValue =
                (int)
                    ((long) (scrambledVal%(ulong) (range.UpperBoundIncluded - range.LowerBoundIncluded))
                     + range.LowerBoundIncluded);
            // The descriptor computes its extra amount from the folded value, and the sum is the
            // final B-signature.
            return integerValue + calculatedSignatureDescriptor.GetAdditionalIntegrationValue(integerValue);
        }
    }
}
