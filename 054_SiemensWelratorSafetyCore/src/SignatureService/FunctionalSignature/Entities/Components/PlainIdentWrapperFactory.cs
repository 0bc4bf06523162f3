/*
 * Builds ident wrappers for the offline blocks of an F-CPU by registering decision rules that pick
 * a creation method per block, and tells the base factory which foreign library blocks matter.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Core.Utilities;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class PlainIdentWrapperFactory : BaseIdentWrapperFactory
    {
        public PlainIdentWrapperFactory(IFCpu fCpu, ILibElementGuidExtractor libElementguidExtractor)
            : base(fCpu, libElementguidExtractor)
        {
        }

        protected override void InitDecisionLogic()
        {
            m_CreationHandler = new CreationHandler<IOfflineBlockBase, IIdentWrapper>(5);
            // Library driver blocks and library system blocks both go through the same block-based
            // creation method.
            m_CreationHandler.AddDecisionRule(IsLibraryDriverBlock, CreateBlockBasedLibrarySystemBlockIdentWrapper);
            m_CreationHandler.AddDecisionRule(IsLibrarySystemBlock, CreateBlockBasedLibrarySystemBlockIdentWrapper);
            // This rule accepts every non-null block and wraps it as a user call.
            m_CreationHandler.AddDecisionRule((fBlock) => fBlock != null, (fBlock) => new UserCallIdentWrapper(fBlock));
        }

        protected override FBlockIdentity FilterPredicateForBlockFromInstruction()
        {
            // Describes a foreign library FB, with group and name left Unknown.
            return new FBlockIdentity(BlockMainRole.FB, BlockOrigin.LibraryElementForeign, BlockGroup.Unknown, BlockName.Unknown);
        }

        protected override bool IsSystemRelevantLibraryBlock(IOfflineBlockBase block)
        {
            // Only an IFBlock of foreign library origin with role FB or SpecialFCFB qualifies; any
            // other block returns false.
            return block is IFBlock b && b.FBlockExtension.Origin == BlockOrigin.LibraryElementForeign
            && (b.FBlockExtension.Role == BlockMainRole.FB || b.FBlockExtension.Role == BlockMainRole.SpecialFCFB);
        }
    }
}
