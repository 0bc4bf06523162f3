/*
 * Marks a block as a system block that users may not call, working by exclusion. It returns false
 * only for three combinations of the extension's role, origin and group, and true for everything
 * else.
 */
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class NotUserCallableSystemBlockDomainProperty : IdentityBasedFBlockDomainProperty
    {
        public NotUserCallableSystemBlockDomainProperty(IInternalClassifier blockClassifier,
                                                        IInternalClassifier cpuClassifier,
                                                        IFailsafeCoreObjectFactory failsafeObjectFactory)
                 : base(blockClassifier, cpuClassifier, failsafeObjectFactory)
        {
        }

        protected override bool CheckIdentity(IFBlock fBlock, IFBlockExtension blockExtension)
        {
            // Because && binds tighter than ||, this tests two pairs: Siemens origin with no
            // group, or Pic origin in the driver block group. Either pair makes an FSystemBlock
            // callable, so the result is false.
            if (blockExtension.Role == BlockMainRole.FSystemBlock)
            {
                if (blockExtension.Origin == BlockOrigin.Siemens && blockExtension.Group == BlockGroup.None ||
                    blockExtension.Origin == BlockOrigin.Pic && blockExtension.Group == BlockGroup.FDriverBlock)
                {
                    return false;
                }
            }
            // Siemens library blocks with the user role are also treated as callable.
            if (blockExtension.Role == BlockMainRole.FUserBlock &&
                blockExtension.Origin == BlockOrigin.Siemens &&
                blockExtension.Group == BlockGroup.Libraries)
            {
                return false;
            }
            // Any other combination gives true, including every role not tested above. For
            // example, an FUserBlock of Pic origin reaches this line.
            return true;
        }
    }
}
