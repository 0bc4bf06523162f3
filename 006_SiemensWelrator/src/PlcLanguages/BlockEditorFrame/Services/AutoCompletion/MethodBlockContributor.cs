/*
 * Offers method blocks for symbolic input, choosing the class block to search by the symbol's
 * level. At level 1 it uses the class block of the reference block, which must itself be a method
 * block. At level 2 it navigates from the reference block, which must reach an instance data block
 * of a function block. The business-logic block of that data block's source must be a class block.
 * In both cases CreateSolution filters the data provider's method blocks and sorts them by name.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal partial class MethodBlockContributor : ContributorBase
	{
		protected override bool IsResponsible
		{
			get
			{
				if (!Context.Scope.HasFlag(SearchKind.MethodBlock))
				{
					return false;
				}
				if (Context.ControllerTarget == null || Context.ReferenceBlock == null)
				{
					return false;
				}
				return true;
			}
		}

		protected override bool Filter(AutoCompletionInput input)
		{
			if (input.Scope == InputScope.Absolute || input.Scope == InputScope.Local)
			{
				return false;
			}
			if (!input.Symbolic.IsValid)
			{
				return false;
			}
			// Level 1 searches the reference block's own class, level 2 the class behind an
			// instance data block, and any other level yields false.
			switch (input.Symbolic.Level)
			{
			case 1:
				return FilterForMethodBlocksInCB(input.Symbolic);
			case 2:
				return FilterForMethodBlocksInDB(input.Symbolic);
			default:
				return false;
			}
		}

		private bool FilterForMethodBlocksInCB(SymbolicInfo symbolic)
		{
			IMethodBlock methodBlock = Context.ReferenceBlock as IMethodBlock;
			if (methodBlock == null)
			{
				return false;
			}
			return CreateSolution(methodBlock.ClassBlock.GetBrowsable(), symbolic);
		}

		private bool FilterForMethodBlocksInDB(SymbolicInfo symbolic)
		{
			if (!(Context.ReferenceBlock is IBlock))
			{
				return false;
			}
			IBlock block = Context.ReferenceBlock as IBlock;
			// Only blocks in the IEC language are navigated; others yield no entries.
			if (block.Language != ProgrammingLanguage.IEC)
			{
				return false;
			}
			IInterfaceNavigator interfaceNavigator = new AutoCompletionInterfaceNavigator(Context.ControllerTarget, Context.ReferenceBlock);
			// Navigation must end at a data block; any other navigator result yields false.
			if (interfaceNavigator.Navigate(InputScope.None, symbolic) != NavigatorScope.DataBlock)
			{
				return false;
			}
			IDataBlock dataBlock = (IDataBlock)interfaceNavigator.Reference;
			// Only data blocks of type instance-of-FB qualify; every other data block type is
			// rejected.
			if (dataBlock.DatablockType.Type != Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.InstanceOfFb)
			{
				return false;
			}
			if (IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(dataBlock.CoreObject.GetSourceBlockOfIDB(true)) is IClassBlock classBlock)
			{
				return CreateSolution(classBlock.GetBrowsable(), symbolic);
			}
			return false;
		}

		private bool CreateSolution(Siemens.Automation.Basics.Browsing.IBrowsable block, SymbolicInfo symbolic)
		{
			AutoCompletionFilter filter = Context.FilterFactory.GetNameFilter(symbolic.Parts.Last, Context.ListMode);
			// Both filters must pass. The name filter looks only at the last symbol part, and the
			// second filter is built from the class block's browsable view.
			AutoCompletionFilter filter2 = Context.FilterFactory.CreateMethodBlockFilter(block);
			DataProvider dataProvider = base.Context.GetDataProvider();
			IDataCollection<IBlock> collection = DataContainer.From(dataProvider.MethodBlocks).Where(filter).Where(filter2)
				.OrderBy(SortOrders.Name.Ascending)
				.Select();
			if (collection.Count == 0)
			{
				return false;
			}
			base.Solutions = SolutionCollection.FromDataCollection(collection, CreateMethodBlockSolution);
			return true;
		}

		/// <summary>
		/// A method block entry shown by its name, with the block's icon; taken over as it is.
		/// </summary>
		private ISolution CreateMethodBlockSolution(IBlock methodBlock)
		{
			return new MethodBlockSolution(new BlockAccess(methodBlock, Context.GetIcon), FinishingBehaviour.Adopt);
		}
	}
}
