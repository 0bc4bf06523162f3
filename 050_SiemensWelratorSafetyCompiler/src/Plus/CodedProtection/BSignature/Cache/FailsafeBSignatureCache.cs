/*
 * Holds one random template per signature range type for a single descriptor determiner. All
 * templates are built in the constructor and share one generator. Every B-signature value the
 * determiner already records is then removed from every template, so values drawn later avoid the
 * values already in use. GetRandomTemplate is a plain lookup; Undefined was never added, so asking
 * for it throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    internal class FailsafeBSignatureCache : IFailsafeBSignatureCache
    {
        private readonly IBSignatureGenerator m_BSignatureGenerator;
        private readonly IFailsafeBSignatureFactory m_FailsafeBSignatureFactory;
        private Dictionary<FailsafeBSignatureRangeType, IFailsafeRandomTemplate> m_RandomTemplates;

        internal FailsafeBSignatureCache(IPersistedSignatureDescriptorDeterminer descriptorDeterminer,
                                            IFailsafeBSignatureFactory failsafeBSignatureFactory, IBSignatureGenerator bSignatureGenerator)
        {
            // Validates before assigning because InitializeCache, called at the end, uses all
            // three values.
            if (descriptorDeterminer == null) { throw new ArgumentNullException("descriptorDeterminer"); }
            if (failsafeBSignatureFactory == null) { throw new ArgumentNullException("failsafeBSignatureFactory"); }
            if (bSignatureGenerator == null) { throw new ArgumentNullException("bSignatureGenerator"); }

            DescriptorDeterminer = descriptorDeterminer;
            m_FailsafeBSignatureFactory = failsafeBSignatureFactory;
            m_BSignatureGenerator = bSignatureGenerator;

            InitializeCache();
        }

        private IPersistedSignatureDescriptorDeterminer DescriptorDeterminer { get; set; }

        public IFailsafeRandomTemplate GetRandomTemplate(FailsafeBSignatureRangeType failsafeBSignatureRangeType)
        {
            return m_RandomTemplates[failsafeBSignatureRangeType];
        }

        private void InitializeCache()
        {
            m_RandomTemplates = new Dictionary<FailsafeBSignatureRangeType, IFailsafeRandomTemplate>();

            InitializeRandomHashSets();
        }

        private void InitializeRandomHashSets()
        {
            foreach (FailsafeBSignatureRangeType failsafeBSignatureRangeType in Enum.GetValues(typeof(FailsafeBSignatureRangeType)))
            {
                // Undefined has no template; it is skipped so the enum can keep a placeholder
                // value.
                if (failsafeBSignatureRangeType == FailsafeBSignatureRangeType.Undefined) { continue; }
                m_RandomTemplates.Add(failsafeBSignatureRangeType, GetInitializedRandomTemplate(failsafeBSignatureRangeType));
            }
            // Each recorded value is removed from every template, whatever its range. A value
            // outside a template's set leaves that set unchanged. If a removal empties a template,
            // the template refills itself.
            DescriptorDeterminer.AllSignatures.ForEach(t => RemoveFromRandomTemplates((short)t.BSignatureValue));
        }

        private IFailsafeRandomTemplate GetInitializedRandomTemplate(FailsafeBSignatureRangeType failsafeBSignatureRangeType)
        {
            // All templates get the same generator instance, so they draw from one shared random
            // sequence.
            return m_FailsafeBSignatureFactory.CreateFailsafeRandomTemplate(m_BSignatureGenerator, failsafeBSignatureRangeType);
        }

        private void RemoveFromRandomTemplates(short bSignatureValue)
        {
            // Removal goes through IFailsafeRandomTemplateInternal, so the factory's templates
            // must implement it, or this cast throws InvalidCastException.
            foreach (var tempHashSet in m_RandomTemplates)
            {
                ((IFailsafeRandomTemplateInternal)tempHashSet.Value).Remove(bSignatureValue);
            }
        }
    }
}
