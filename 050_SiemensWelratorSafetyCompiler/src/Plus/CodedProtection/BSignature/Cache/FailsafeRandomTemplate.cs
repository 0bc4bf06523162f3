/*
 * Keeps a pool of still unused short values for one B-signature range, taken from the factory's
 * template for that range type. GetRandomValue draws a generator-chosen element and removes it.
 * When a removal empties the pool, it is replaced with a new set from the factory, so values come
 * back only after the pool has run out. Add returns a value to the pool only if it lies within the
 * range bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    internal class FailsafeRandomTemplate : IFailsafeRandomTemplate, IFailsafeRandomTemplateInternal
    {
        public FailsafeRandomTemplate(IBSignatureGenerator bSignatureGenerator, IFailsafeBSignatureFactory failsafeBSignatureFactory, FailsafeBSignatureRangeType failsafeBSignatureRangeType)
        {
            if (bSignatureGenerator == null) { throw new ArgumentNullException("bSignatureGenerator"); }
            if (failsafeBSignatureFactory == null) { throw new ArgumentNullException("failsafeBSignatureFactory"); }
            BSignatureGenerator = bSignatureGenerator;
            FailsafeBSignatureFactory = failsafeBSignatureFactory;
            // The range must be resolved before InitializeRandomTemplate, which reads its range
            // type.
            FailsafeBSignatureRange = FailsafeBSignatureFactory.GetFailsafeBSignatureRange(failsafeBSignatureRangeType);
            InitializeRandomTemplate();
        }

        private HashSet<short> HashSetTemplate { get; set; }

        private IBSignatureGenerator BSignatureGenerator { get; set; }

        private IFailsafeBSignatureFactory FailsafeBSignatureFactory { get; set; }

        public short GetRandomValue()
        {
            // Remove refills the pool whenever it becomes empty, so this throws only if the
            // factory itself supplies an empty set.
            if (IsEmpty) throw new InvalidOperationException("The random template is already empty.");
            // The generator returns a value in [0, Count), so every element can be picked.
            // ElementAt walks the set, so each pick costs O(Count).
            short value = HashSetTemplate.ElementAt(BSignatureGenerator.GetValue((short)HashSetTemplate.Count));
            // If the drawn value was the last element, this refill makes it available again on the
            // very next call.
            Remove(value);
            return value;
        }

        public bool IsEmpty { get { return HashSetTemplate.Count == 0; } }

        public IFailsafeBSignatureRange FailsafeBSignatureRange { get; private set; }

        /// <summary>
        /// Removing an absent value leaves the set unchanged, but the empty check still runs.
        /// </summary>
        public void Remove(short value)
        {
            HashSetTemplate.Remove(value);
            CheckEmptyTemplate();
        }

        /// <summary>
        /// Values outside the bounds are ignored. With a range of 10 to 20, Add(25) does nothing,
        /// and adding a value already in the set has no effect.
        /// </summary>
        public void Add(short value)
        {
            if (IsInsideRange(value))
            {
                HashSetTemplate.Add(value);
            }
        }

        private void CheckEmptyTemplate()
        {
            if (IsEmpty)
            {
                InitializeRandomTemplate();
            }
        }

        private void InitializeRandomTemplate()
        {
            // Replaces the pool with the set the factory returns for this range type.
            HashSetTemplate = FailsafeBSignatureFactory.GetRandomTemplate(FailsafeBSignatureRange.FailsafeBSignatureRangeType);
        }

        private bool IsInsideRange(int bSignatureValue)
        {
            // Both bounds are inclusive, and the short value is widened to int for the comparison.
            return bSignatureValue >= FailsafeBSignatureRange.LowerBoundIncluded && bSignatureValue <= FailsafeBSignatureRange.UpperBoundIncluded;
        }
    }
}
