/*
 * Picks and builds the ident wrapper for a block from coded safety code by where the block comes
 * from. InitDecisionLogic fills the inherited m_CreationHandler with predicate and factory pairs.
 * The predicates look at the block's FBlockExtension (origin, role, group, or whether it is coded
 * or plain). Most factories first step from a coded block to the plain block it is paired with,
 * then wrap that in an InstanceDBCallIdentWrapper, LibCallIdentWrapper or UserCallIdentWrapper.
 * Library wrappers also carry a version guid read from m_LibElementGuidExtractor.
 */
using Siemens.Welrator.Lang.Types.Interfaces.NamedValues;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using FBlockExtensions = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
	/// <summary>
	/// It decides which concrete IIdentWrapper type has to be created to a given block,
	/// based on idents' origins.
	/// </summary>
	internal class CodedIdentWrapperFactory : BaseIdentWrapperFactory
	{
		public CodedIdentWrapperFactory(
			IFCpu cpu,
			ILibElementGuidExtractor libElementguidExtractor) : base(cpu, libElementguidExtractor)
		{
		}

		protected override sealed void InitDecisionLogic()
		{
			m_CreationHandler = new CreationHandler<IOfflineBlockBase, IIdentWrapper>(6);

			// The shown predicates all return false for a null block, so no rule here accepts
			// null.
			m_CreationHandler.AddDecisionRule(
				fBlock => fBlock is IFDataBlock,
				delegate(IOfflineBlockBase fBlock)
			{
				// GetPlainBlockOfCodedDataBlock gives the plain instance DB when the data block is
				// coded, and the block itself otherwise.
				return new InstanceDBCallIdentWrapper(this.GetPlainBlockOfCodedDataBlock((IFBlock)fBlock));
			});

			m_CreationHandler.AddDecisionRule(
				IsCodedPendantToPlainLibrarySourceBlock,
				CreateLibrarySourceBlockBasedLibraryCallIdentWrapper);

		    m_CreationHandler.AddDecisionRule(
		        IsLibrarySystemBlock,
		        CreateBlockBasedLibraryCallIdentWrapper);

			m_CreationHandler.AddDecisionRule(
				IsLibraryBlock,
				CreateLibraryBlockBasedLibraryCallIdentWrapper);

			m_CreationHandler.AddDecisionRule(
				IsCpuComBlock,
				CreateBlockBasedLibraryCallIdentWrapper);

			m_CreationHandler.AddDecisionRule(
				IsPlainUserBlock,
				CreatePlainBlockBasedCallIdentWrapper);

			m_CreationHandler.AddDecisionRule(
                IsGlobalFProgramContextBlock,
                CreatePlainBlockBasedCallIdentWrapper);

            m_CreationHandler.AddDecisionRule(
                IsCoverBlock,
                CreatePlainBlockBasedCallIdentWrapper);

            m_CreationHandler.AddDecisionRule(
                IsComCoverBlock,
                CreatePlainBlockBasedCallIdentWrapper);

            m_CreationHandler.AddDecisionRule(
                IsExternalCoverBlock,
                CreatePlainBlockBasedCallIdentWrapper);
            
			// This rule and the last one each need a non-null block; this one takes non-IFBlock
			// blocks unchanged, while the last casts to IFBlock.
			m_CreationHandler.AddDecisionRule(
				block => block != null && !(block is IFBlock),
				CreatePlainBlockBasedCallIdentWrapper);

			m_CreationHandler.AddDecisionRule(
				fBlock => fBlock != null,
				delegate (IOfflineBlockBase fBlock)
			{
				// The block's extension must be an IFCodedSystemBlock; the wrapper then holds the
				// FBlock of its plain source block, not the coded block.
				return new UserCallIdentWrapper(this.GetPlainBlockOfCodedFunctionBlock((IFBlock)fBlock));
			});
		}

        protected override FBlockExtensions.FBlockIdentity FilterPredicateForBlockFromInstruction()
		{
			// Matches coded system blocks in the system block role, with the block group left as
			// Unknown.
			return new FBlockExtensions.FBlockIdentity(
				blockOrigin: FBlockExtensions.BlockOrigin.CodedSystemBlock,
				blockGroup: FBlockExtensions.BlockGroup.Unknown,
				blockRole: FBlockExtensions.BlockMainRole.SystemBlock);
		}

        protected override bool IsSystemRelevantLibraryBlock(IOfflineBlockBase block)
		{
			// Null and non-IFBlock inputs give false through the null check.
			var fBlock = block as IFBlock;
			return fBlock != null &&
					(fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.CodedSystemBlock ||
					fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.CodedLibraryBlock) &&
					(fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.SystemBlock ||
					fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Fb);
		}

        protected override IIdentWrapper CreateBlockBasedLibrarySystemBlockIdentWrapper(IOfflineBlockBase block)
        {
            // Only coded system blocks are replaced by their plain source FBlock; every other
            // block goes to the base method unchanged.
            if (((block as IFBlock)?.FBlockExtension as IFCodedSystemBlock) != null)
            {
                // Take into account interconnections slices like 'CALL ERB.DBD'.
                block = ((((block as IFBlock).GetFBlockExtension<IFCodedSystemBlock>() as IFCodedBlock<IFPlainSourceBlock>).PlainBlock)
                    as IFPlainSourceBlock).FBlock;
            }

            return base.CreateBlockBasedLibrarySystemBlockIdentWrapper(block);
        }

		private bool IsPlainUserBlock(IOfflineBlockBase block)
		{
			// True only when the block is an IFBlock whose extension is a plain source block; null
			// gives false through the null-conditional.
			return (block as IFBlock)?.FBlockExtension as IFPlainSourceBlock != null;
		}

		private bool IsCoverBlock(IOfflineBlockBase block)
		{
			return (block as IFBlock)?.FBlockExtension as ICoverSchema != null;
		}

        private bool IsComCoverBlock(IOfflineBlockBase block)
		{
			// Unlike the other predicates, this one and IsExternalCoverBlock need an IFCodeBlock,
			// not just an IFBlock.
			var fBlock = block as IFCodeBlock;
			return fBlock != null && fBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.FCoverCom;
		}

		private bool IsExternalCoverBlock(IOfflineBlockBase block)
		{
			var fBlock = block as IFCodeBlock;
			// Both external and internal cover groups count here.
			return fBlock != null &&
					(fBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.FCoverExternal ||
					fBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.FCoverInternal);
		}

        private IOfflineBlockBase GetPlainBlockOfCodedFunctionBlock(IFBlock plainBlock)
        {
            return plainBlock.GetFBlockExtension<IFCodedSystemBlock>().PlainBlock.FBlock;
        }

		private IFInstanceDataBlock GetPlainBlockOfCodedDataBlock(IFBlock plainBlock)
		{
			// A coded system instance DB is turned into the IFInstanceDataBlock of its plain
			// pendant. Any other block must already be an IFInstanceDataBlock, or the cast below
			// throws InvalidCastException.
			if (plainBlock.FBlockExtension is IFCodedSystemInstanceDb)
			{
				return
				   ((IFCodedBlock<IFPlainSourceInstanceDb>)plainBlock.GetFBlockExtension<IFCodedSystemInstanceDb>()).PlainBlock
				   .GetFBlock<IFInstanceDataBlock>();
			}
			return (IFInstanceDataBlock)plainBlock;
		}

		// Hack: Hardware library blocks are composed with two single IFCodedBlock instances instead of IFCodedLibraryBlock.
		private bool IsCodedPendantToPlainLibrarySourceBlock(IOfflineBlockBase block)
		{
			var fBlock = ((block as IFBlock)?.FBlockExtension as IFCodedSystemBlock);
			// True only for a coded system block that has a plain block, and only when that plain
			// block is a plain library source block.
			return fBlock !=null && 
				   fBlock.HasPlainBlock &&
				   (fBlock.PlainBlock as IFPlainLibrarySourceBlock) != null;
		}
        private bool IsGlobalFProgramContextBlock(IOfflineBlockBase block)
        {
            var LBlock = block as IFBlock;
            // Needs all three: coded library origin, Fb role and the FProgramContext group.
            return LBlock != null && LBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.CodedLibraryBlock &&
                    LBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.Fb &&
                   LBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.FProgramContext;
		}

		private IIdentWrapper CreateLibrarySourceBlockBasedLibraryCallIdentWrapper(IOfflineBlockBase block)
		{
			// Take into account interconnections slices like 'CALL ERB.DBD'.
			var fBlock = (((((IFBlock)block).GetFBlockExtension<IFCodedSystemBlock>() as IFCodedBlock<IFPlainSourceBlock>).PlainBlock) as IFPlainSourceBlock).FBlock;
			// The guid is read from the plain FBlock, so wrapper and guid always refer to the same
			// block.
			var guid = this.m_LibElementGuidExtractor.GetVersionGuidOfLibraryBlock(fBlock);
			return new LibCallIdentWrapper(fBlock, guid);
		}

		private IIdentWrapper CreateLibraryBlockBasedLibraryCallIdentWrapper(IOfflineBlockBase block)
		{
			var fBlock = (IFBlock)block;
			// A block whose extension is already plain is used as is. Otherwise the extension must
			// be an IFCodedLibraryBlock, and its plain library block's FBlock is used.
			var plainBlock = (((fBlock.FBlockExtension is IFPlainBlock)) ? (IFBlock)fBlock : (fBlock.GetFBlockExtension<IFCodedLibraryBlock>() as IFCodedBlock<IFPlainLibraryBlock>).PlainBlock.FBlock);
			var guid = this.m_LibElementGuidExtractor.GetVersionGuidOfLibraryBlock(plainBlock);
			return new LibCallIdentWrapper(plainBlock, guid);
		}

		private IIdentWrapper CreatePlainBlockBasedCallIdentWrapper(IOfflineBlockBase block)
		{
			// The block is wrapped without unwrapping, so coded blocks that reach this rule stay
			// coded.
			return new UserCallIdentWrapper(block);
		}
	}
}
