using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Typing;
using Siemens.Welrator.Safety.Interface.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Class has no reason to be considered "relevant" because it only contains constant values but can't read the data model of the block which
    /// would be the only relevant parts of a plain source block interface.
    /// </summary>
    internal class TautologyInterfaceMemberRelevancyChecker : InterfaceMemberRelevancyChecker
    {
        /// <summary>
        /// The relevancy argument passed to the base is null; this checker never consults it.
        /// </summary>
        public TautologyInterfaceMemberRelevancyChecker(FSignatureTypeGroup fSignatureTypeGroup, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IFBlock rootBlock)
            : base(fSignatureTypeGroup,
                  blockInterfaceSignatureCalculatorFactory,
                  null,
                  rootBlock)
        {
        }

        public override bool IsCalculationRelevant(IFDataMember member)
        {
            // Every member counts, so the signature covers the whole interface regardless of the
            // base filtering rules.
            return true;
        }

        public override IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyCheckerForChild(string childName)
        {
            // Children get a fresh checker from the factory with a null relevancy argument instead
            // of this tautology checker.
            return BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(m_FSignatureTypeGroup, RootBlock, null);
        }

        protected override bool IrrelevantDueToRootBlock(string memberName)
        {
            // Only a plain source block that is also a function is treated as irrelevant here; the
            // member name is ignored.
            return (RootBlock.FBlockExtension is IFPlainSourceBlock && RootBlock is IFFunction);
        }
    }
}
