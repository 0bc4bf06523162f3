/*
 * Decides whether a failsafe block belongs to this domain by overriding the identity check of the
 * identity-based base class. A block qualifies if IsFob is set, or if it was coded and is
 * boilerplate or in one of several CPU, IO or All groups.
 */
namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using FBlockExtensions = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
    internal class CodedFBlockDomainProperty : IdentityBasedFBlockDomainProperty
    {
        /// <summary>
        /// Passes all three dependencies unchanged to the base; no state is kept here.
        /// </summary>
        public CodedFBlockDomainProperty(IInternalClassifier blockClassifier, IInternalClassifier cpuClassifier, IFailsafeCoreObjectFactory failsafeObjectFactory)
            : base(blockClassifier, cpuClassifier, failsafeObjectFactory)
        {
        }
        protected override bool CheckIdentity(IFBlock fBlock, FBlockExtensions.IFBlockExtension blockExtension)
        {
            // For example, a Coded block in the Io group passes whatever its role, while a
            // non-Coded Boilerplate block fails unless IsFob is true.
            return fBlock.IsFob
                || (blockExtension.Origin == FBlockExtensions.BlockOrigin.Coded
                    && (blockExtension.Role == FBlockExtensions.BlockMainRole.Boilerplate
                    || blockExtension.Group == FBlockExtensions.BlockGroup.Io
                    || blockExtension.Group == FBlockExtensions.BlockGroup.All
                    || blockExtension.Group == FBlockExtensions.BlockGroup.Cpu
                    || blockExtension.Group == FBlockExtensions.BlockGroup.Cpu_Std
                    || blockExtension.Group == FBlockExtensions.BlockGroup.Cpu_Fcore
                    || blockExtension.Group == FBlockExtensions.BlockGroup.Cpu_Sgc
                    || blockExtension.Group == FBlockExtensions.BlockGroup.Cpu_Fgc));
        }
    }
}
