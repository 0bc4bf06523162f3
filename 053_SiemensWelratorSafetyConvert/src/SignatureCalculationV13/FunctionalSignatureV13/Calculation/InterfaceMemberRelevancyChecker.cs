/*
 * Decides, for one block under a root block, which interface members enter the signature
 * calculation and which may carry a user-defined value. It also produces checkers for child
 * members. IsCalculationRelevant excludes the block's diagnosis members through an accessor
 * fetched lazily. CanHaveUserDefinedValue depends on whether the root block is plain-source.
 * TautologyInterfaceMemberRelevancyChecker has no block, treats every member as relevant, and for
 * plain-source roots denies user values to all members.
 */
using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal class InterfaceMemberRelevancyChecker : IInterfaceMemberRelevancyChecker
    {
        protected IBlockInterfaceSignatureCalculatorFactory BlockInterfaceSignatureCalculatorFactory { get; private set; }
        private IFBlock Block { get; set; }
        protected IFBlock RootBlock { get; private set; }

        private IBlockInterfaceAccessor m_BlockInterfaceAccessor;

        /// <summary>
        /// block is not null-checked, since the tautology subclass passes null; rootBlock is
        /// required.
        /// </summary>
        public InterfaceMemberRelevancyChecker(IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IFBlock block, IFBlock rootBlock)
        {
            if (blockInterfaceSignatureCalculatorFactory == null)
            {
                throw new ArgumentNullException("blockInterfaceSignatureCalculatorFactory");
            }
            if (rootBlock == null)
            {
                throw new ArgumentNullException("rootBlock");
            }
            BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory;

            Block = block;
            RootBlock = rootBlock;
        }

        public virtual bool IsCalculationRelevant(string memberName)
        {
            bool isCalculationRelevant = !BlockInterfaceAccessor.IsDiagnosisMember(Block, memberName);

            return isCalculationRelevant;
        }

        public virtual bool CanHaveUserDefinedValue(string memberName)
        {
            return !IrrelevantDueToRootBlock(memberName);
        }

        /// <summary>
        /// A multi-instance member whose block is an IFBlock gets a checker for that block, and any
        /// other found member gets one with no block. An unknown name throws
        /// FunctionalSignatureException.
        /// </summary>
        public virtual IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyCheckerForChild(string childName)
        {
            ICompileInterfaceMember compileInterfaceMember = Block.CompileInterface.GetChildByNameOrDefault(childName);
            if (compileInterfaceMember != null)
            {
                if (compileInterfaceMember.IsMultiInstance)
                {
                    IFBlock miBlock = compileInterfaceMember.MultiInstanceBlock as IFBlock;
                    if (miBlock != null)
                    {
                        return BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(RootBlock, miBlock);
                    }
                }
                return BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(RootBlock, null);
            }
            else
            {
                throw new FunctionalSignatureException("IFDatamember with name '" + childName +
                                                       "' could not be found in the children of the parent element");
            }
        }

        protected virtual bool IrrelevantDueToRootBlock(string memberName)
        {
            // For plain-source functions and plain-source instance DBs, only members that exist in
            // the instance DB (the function's temporaries, as 054's copy of this test reads them)
            // can have a user value; a name not found in the interface counts as not irrelevant.
            if (RootBlock.FBlockExtension is IFPlainSourceBlock && RootBlock is IFFunction ||
                RootBlock.FBlockExtension is IFPlainSourceInstanceDb)
            {
                ICompileInterfaceMember compileInterfaceMember = Block.CompileInterface.GetChildByNameOrDefault(memberName);
                if (compileInterfaceMember != null)
                {
                    // In a plain-source function, a temporary returns false here, so
                    // CanHaveUserDefinedValue is true; an input returns true and is excluded.
                    return !compileInterfaceMember.AreYouA(DataMemberContext.TemporaryVariable);
                }
            }
            return false;
        }

        private IBlockInterfaceAccessor BlockInterfaceAccessor
        {
            get 
            {
                // Fetched from the factory on first use and kept for the checker's lifetime.
                return m_BlockInterfaceAccessor ?? (m_BlockInterfaceAccessor = BlockInterfaceSignatureCalculatorFactory.GetBlockInterfaceAccessor());
            }
        }
    }

    internal class TautologyInterfaceMemberRelevancyChecker : InterfaceMemberRelevancyChecker
    {
        /// <summary>
        /// Passes a null block, so every base member that reads Block is overridden in this class.
        /// </summary>
        public TautologyInterfaceMemberRelevancyChecker(IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IFBlock rootBlock)
            :base(blockInterfaceSignatureCalculatorFactory, null, rootBlock)
        {
        }

        public override bool IsCalculationRelevant(string memberName)
        {
            return true;
        }

        /// <summary>
        /// Returns a checker with no block for any name, without checking that the child exists.
        /// </summary>
        public override IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyCheckerForChild(string childName)
        {
            return BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(RootBlock, null);
        }

        protected override bool IrrelevantDueToRootBlock(string memberName)
        {
            // && binds tighter than ||, so this reads as (plain-source block and function) or
            // plain-source instance DB. When it holds, no member may hold a user-defined value,
            // whereas the base class still allows temporaries.
            return RootBlock.FBlockExtension is IFPlainSourceBlock && RootBlock is IFFunction ||
                RootBlock.FBlockExtension is IFPlainSourceInstanceDb;
        }
    }
}
