/*
 * Decides by identity whether an F-block counts as HMI-relevant, plugging that test into
 * IdentityBasedFBlockDomainProperty and passing its two classifiers and object factory straight
 * through.
 */
namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;

    internal class HmiRelevantFBlockDomainProperty : IdentityBasedFBlockDomainProperty
    {
        public HmiRelevantFBlockDomainProperty(
            InternalClassifier.IInternalClassifier blockClassifier,
            InternalClassifier.IInternalClassifier cpuClassifier,
            IFailsafeCoreObjectFactory failsafeObjectFactory)
            : base(blockClassifier, cpuClassifier, failsafeObjectFactory)
        {
        }

        protected override bool CheckIdentity(
            IFBlock fBlock,
            IFBlockExtension blockExtension)
        {
            // Every group except Internal qualifies, so a value later added to BlockGroup is
            // HMI-relevant by default; only the extension is read, never fBlock.
            return blockExtension.Group != BlockGroup.Internal;
        }
    }
}
