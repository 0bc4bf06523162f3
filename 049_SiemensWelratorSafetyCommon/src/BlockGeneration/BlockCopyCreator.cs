/*
 * Duplicates an existing failsafe code block as a BlockCreatorBase step. CreateBlock copies the
 * source's core object into the same parent. GetFomObject wraps that copy as an IFCodeBlock hidden
 * from the user, and it relies on CreatedBlock having been set by CreateBlock. Type, header name,
 * family and author are read from the source, and the identity keeps the source's role, origin and
 * group.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using FBlockIdentity = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.FBlockIdentity;
using FName = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockName;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class BlockCopyCreator : BlockCreatorBase
	{
		private IFCodeBlock SourceBlock { get; }

		internal BlockCopyCreator(IFCodeBlock sourceBlock, IFailsafeObjectFactory objectFactory, IBlocksFinder blocksFinder, Siemens.Welrator.Safety.Interface.Feedback.ICompileFeedbackProvider feedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator) : base(objectFactory, blocksFinder, feedbackProvider, blockService, classificationHeaderDecorator, sourceBlock.FCpu)
		{
			SourceBlock = sourceBlock;
		}

		protected override void InitializeCreationInformationCore()
		{
		}

		protected override void CreateBlock()
		{
			ICoreObject coreObject = SourceBlock.ExtractEncapsulatedCoreObject();
			// The source object is copied into its own parent, so the copy sits beside it.
			ICoreObject[] copies = coreObject.Context.CopyObjects(new ICoreObject[1]
			{
				coreObject
			}, coreObject.GetParent());
			// If nothing is copied, CreatedBlock is left as it was; if the copy is not an IBlock,
			// the as-cast sets CreatedBlock to null.
			if (copies != null && copies.Length != 0)
			{
				CreatedBlock = (IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(copies[0]) as IBlock);
			}
		}

		protected override IFBlock GetFomObject()
		{
			// The hard cast and the CoreObject access fail when CreatedBlock is null or not an
			// IBusinessLogicObject, for example after a copy that produced nothing.
			IFCodeBlock iFCodeBlock = FailsafeObjectFactory.Create<IFCodeBlock>(((IBusinessLogicObject)CreatedBlock).CoreObject);
			iFCodeBlock.HiddenFromUser = true;
			return iFCodeBlock;
		}

		protected override BlockClass BlockType
		{
			get
			{
				return SourceBlock.BlockType;
			}
		}

		protected override FBlockIdentity BlockIdentity
		{
			get
			{
				// Only the block name is replaced, by Unknown; role, origin and group are taken
				// from the source's extension.
				return new FBlockIdentity(SourceBlock.FBlockExtension.Role, SourceBlock.FBlockExtension.Origin, SourceBlock.FBlockExtension.Group, FName.Unknown);
			}
		}

		protected override string HeaderName
		{
			get
			{
				return SourceBlock.HeaderName;
			}
		}

		protected override string Family
		{
			get
			{
				return SourceBlock.HeaderFamily;
			}
		}

		protected override string Author
		{
			get
			{
				return SourceBlock.HeaderAuthor;
			}
		}
	}
}
