/*
 * Classifies a subject as in the domain only when it wraps a know-how-protected F organisation
 * block, and for such a block reports the core objects of that block's runtime group main blocks.
 * The base class calls GetValueCore only after HasProperty returns InDomain. GetValueCore then
 * wraps the subject again, this time as an organisation block, to reach the runtime group. The
 * value is a possibly empty sequence of core objects, never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class CalleesDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;

        public CalleesDomainProperty([ValidatedNotNull] IFailsafeCoreObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// The three checks run in order and stop at the first failure. A subject the factory
        /// cannot wrap, an unprotected block, and a protected block that is not an organisation
        /// block all give NotInDomain. No case returns Abstain.
        /// </summary>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            IFBlock fBlock;
            if (!m_FailsafeObjectFactory.TryCreate(subject, out fBlock))
                return ClassifierResult.NotInDomain;
            if (!fBlock.IsKnowHowProtected)
                return ClassifierResult.NotInDomain;
            if (!(fBlock is IFOrganisationBlock))
                return ClassifierResult.NotInDomain;
            return ClassifierResult.InDomain;
        }

        protected override object GetValueCore(ICoreObject subject)
        {
            // Entries are added in a fixed order: main safety block, its instance data block,
            // pre-processor, post-processor. Each is added only when present. A group with only a
            // main safety block yields one entry, and a block without a runtime group yields an
            // empty list.
            var finalResults = new List<ICoreObject>();

            IFOrganisationBlock ofbRtg;
            if (m_FailsafeObjectFactory.TryCreate(subject, out ofbRtg) && ofbRtg.HasFRuntimegroup)
            {
                var fRuntimegroupMainBlocks = ofbRtg.FRuntimegroup.MainBlocks;
                if (fRuntimegroupMainBlocks.HasMainSafetyBlock)
                    finalResults.Add(fRuntimegroupMainBlocks.MainSafetyBlock.ExtractEncapsulatedCoreObject());

                IFInstanceDataBlock mainSafetyIdb;
                if (fRuntimegroupMainBlocks.TryGetMainSafetyIDBBlock(out mainSafetyIdb))
                    finalResults.Add(mainSafetyIdb.ExtractEncapsulatedCoreObject());

                var preProcessor = fRuntimegroupMainBlocks.PreProcessor;
                if (preProcessor != null)
                    finalResults.Add(preProcessor.ExtractEncapsulatedCoreObject());

                var postProcessor = fRuntimegroupMainBlocks.PostProcessor;
                if (postProcessor != null)
                    finalResults.Add(postProcessor.ExtractEncapsulatedCoreObject());
            }

            return finalResults.AsEnumerable();
        }
    }
}
