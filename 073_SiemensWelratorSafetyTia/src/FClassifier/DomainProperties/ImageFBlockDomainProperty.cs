/*
 * Decides by identity whether an F-block is an internal image block, plugging that test into
 * IdentityBasedFBlockDomainProperty and passing its classifiers and factory through unchanged.
 */
namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;

    internal class ImageFBlockDomainProperty : IdentityBasedFBlockDomainProperty
    {
        public ImageFBlockDomainProperty(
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
            // Both must hold: an internal block with another role, or an Image-role block of other
            // origin, yields false. This tests Origin, not the Group used for HMI relevance.
            return blockExtension.Origin == BlockOrigin.Internal && blockExtension.Role == BlockMainRole.Image;
        }
    }
}
