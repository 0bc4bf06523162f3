/*
 * Decides, for the signature calculation, which interface members count, which can be skipped as
 * diagnosis members, and which may hold user-defined values. Checks run against Block, or against
 * RootBlock when Block is null, and an instance DB is checked through its function block. The
 * accessor, the code block and the diagnosis capability are each resolved on first use and then
 * cached. Child checkers come from the factory with the same RootBlock and the child's
 * multi-instance FB as their block.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class InterfaceMemberRelevancyChecker : IInterfaceMemberRelevancyChecker
    {
        /// <summary>
        /// Nullable so that a false result is cached as well and not recomputed.
        /// </summary>
        private bool? m_HasSkippableBlock;

        private IFBlock m_CodeBlock;

        private IBlockInterfaceAccessor m_BlockInterfaceAccessor;

        protected IBlockInterfaceSignatureCalculatorFactory BlockInterfaceSignatureCalculatorFactory { get; }

        protected readonly FSignatureTypeGroup m_FSignatureTypeGroup;

        private IFBlock Block { get; }

        protected IFBlock RootBlock { get; }

        private IFBlock CheckableBlock => Block ?? RootBlock;

        /// <summary>
        /// An instance DB is checked through its function block. If that function block is null,
        /// the checkable block itself is used.
        /// </summary>
        private IFBlock CheckableCodeBlock => m_CodeBlock ?? (m_CodeBlock = ((CheckableBlock as IFInstanceDataBlock)?.FunctionBlock ?? CheckableBlock));

        private IBlockInterfaceAccessor BlockInterfaceAccessor => m_BlockInterfaceAccessor ?? (m_BlockInterfaceAccessor = BlockInterfaceSignatureCalculatorFactory.GetBlockInterfaceAccessor());

        private bool HasSkippableBlock => (bool)(m_HasSkippableBlock ?? (m_HasSkippableBlock = BlockInterfaceAccessor.CanHaveDiagnosisMember(CheckableCodeBlock)));

        public InterfaceMemberRelevancyChecker(FSignatureTypeGroup fSignatureTypeGroup, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IFBlock block, IFBlock rootBlock)
        {
            if (blockInterfaceSignatureCalculatorFactory == null)
            {
                throw new System.ArgumentNullException("blockInterfaceSignatureCalculatorFactory");
            }
            if (rootBlock == null)
            {
                throw new System.ArgumentNullException("rootBlock");
            }
            m_FSignatureTypeGroup = fSignatureTypeGroup;
            BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory;
            Block = block;
            RootBlock = rootBlock;
        }

        /// <summary>
        /// Only members visible to the user take part in the calculation.
        /// </summary>
        public virtual bool IsCalculationRelevant(IFDataMember member)
        {
            return member.IsUserVisible;
        }

        /// <summary>
        /// The diagnosis name lookup runs only for blocks that can have diagnosis members.
        /// </summary>
        public virtual bool IsSkippable(IInterfaceMember member)
        {
            return HasSkippableBlock && BlockInterfaceAccessor.IsDiagnosisMember(CheckableCodeBlock, member.Name);
        }

        public virtual bool CanHaveUserDefinedValue(IInterfaceMember member)
        {
            return !IrrelevantDueToRootBlock(member.Name);
        }

        /// <summary>
        /// Looks the child up in Block's compile interface and throws when it is missing. A
        /// non-multi-instance child gets a null block, so its checker falls back to RootBlock.
        /// </summary>
        public virtual IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyCheckerForChild(string childName)
        {
            ICompileInterfaceMember childByNameOrDefault = ((IContainedMembersBase<ICompileInterfaceMember>)Block.CompileInterface).GetChildByNameOrDefault(childName);
            if (childByNameOrDefault != null)
            {
                if (childByNameOrDefault.IsMultiInstance && childByNameOrDefault.MultiInstanceBlock is IFBlock block)
                {
                    return BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(m_FSignatureTypeGroup, RootBlock, block);
                }
                return BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(m_FSignatureTypeGroup, RootBlock, null);
            }
            throw new FunctionalSignatureException("IFDatamember with name '" + childName + "' could not be found in the children of the parent element");
        }

        /// <summary>
        /// Only a plain source function as root block makes members irrelevant. A member found in
        /// the checked block's interface is then irrelevant unless it is a temporary variable.
        /// Unknown names and any other root give false.
        /// </summary>
        protected virtual bool IrrelevantDueToRootBlock(string memberName)
        {
            if (RootBlock.FBlockExtension is IFPlainSourceBlock && RootBlock is IFFunction)
            {
                ICompileInterfaceMember childByNameOrDefault = ((IContainedMembersBase<ICompileInterfaceMember>)CheckableBlock.CompileInterface).GetChildByNameOrDefault(memberName);
                if (childByNameOrDefault != null)
                {
                    return !childByNameOrDefault.AreYouA(Siemens.Welrator.Safety.Interface.FOM.DataMemberContext.TemporaryVariable);
                }
            }
            return false;
        }
    }
}
