/*
 * Decides whether the compare block filter filters out a block that belongs to the failsafe
 * classifier's domain. OnPostAttach registers the failsafe classifier service, and the
 * FailsafeClassifier property resolves it on each read. IsResponsible asks that classifier whether
 * the block is in its domain, and IsBlockFiltered throws unless that answer is true. Only then
 * does it combine two bits of the filter with the block's OnlyFailSafeUsage attribute.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Editors.BlockFilterService
{
    internal class BlockFilterService : AbstractDlc, ICompareBlockFilter
    {
        /// <summary>
        /// Resolved anew on every read and relies on the registration made in OnPostAttach.
        /// </summary>
        private IClassifier FailsafeClassifier
        {
            get
            {
                return this.Resolve<IClassifier>();
            }
        }

        /// <summary>
        /// Private, so no other class can create an instance with new.
        /// </summary>
        private BlockFilterService()
        {
        }

        /// <summary>
        /// Registers the classifier dependency when the object is attached, which must happen
        /// before FailsafeClassifier is read.
        /// </summary>
        protected override void OnPostAttach()
        {
            this.Register<IClassifier>(Dlcs.FailsafeClassifierService);
        }

        public bool IsResponsible(ICoreObject blockCoreObject)
        {
            // Only the exact IsInDomain result counts; any other ClassifierResult value gives
            // false.
            return this.FailsafeClassifier.IsInDomain(blockCoreObject) == ClassifierResult.IsInDomain;
        }

        public bool IsBlockFiltered(ICoreObject blockCoreObject, BlockFilterSetting blockFilter)
        {
            if (blockCoreObject == null)
            {
                throw new ArgumentNullException("blockCoreObject");
            }
            // Runs after the null test, so a null block raises ArgumentNullException and never
            // reaches the classifier.
            if (!this.IsResponsible(blockCoreObject))
            {
                throw new InvalidOperationException("Client is not responsible for this object. Please ask IsResponsible before!");
            }
            // Only the FilterFailsafeBlocks and FilterStandardBlocks bits are compared; any other
            // bits in blockFilter are masked out first.
            if ((blockFilter & (BlockFilterSetting.FilterFailsafeBlocks | BlockFilterSetting.FilterStandardBlocks)) == BlockFilterSetting.AllBlocks)
                return true;
            // isNotOnlyFailSafeUsage is true when the block does not carry the OnlyFailSafeUsage attribute.
            bool isNotOnlyFailSafeUsage = (((IFailSafe)blockCoreObject.GetAttributeSet(typeof(IFailSafe), false)).FailSafeAttributes & FailSafeOObjectAttributes.OnlyFailSafeUsage) != FailSafeOObjectAttributes.OnlyFailSafeUsage;
            // Example: a mask equal to FilterFailsafeBlocks on a block that carries
            // OnlyFailSafeUsage returns true. The same mask on a block without that attribute
            // returns false, as does any other mask that is not equal to AllBlocks.
            if ((blockFilter & (BlockFilterSetting.FilterFailsafeBlocks | BlockFilterSetting.FilterStandardBlocks)) == BlockFilterSetting.FilterFailsafeBlocks && !isNotOnlyFailSafeUsage)
                return true;
            return false;
        }
    }
}
