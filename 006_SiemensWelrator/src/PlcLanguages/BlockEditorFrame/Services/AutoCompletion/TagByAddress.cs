/*
 * Offers tags that match an absolute address being typed, each shown by its address. IsResponsible
 * needs the tag search kind and a controller target. Filter applies three filters to the data
 * provider's tags and sorts the remaining tags by logical address. CreateSolution wraps each one,
 * and Filter returns false when none remain.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.CommonTypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
	internal partial class TagByAddress : ContributorBase
	{
		protected override bool IsResponsible
		{
			get
			{
				if (!Context.Scope.HasFlag(SearchKind.Tag))
				{
					return false;
				}
				if (Context.ControllerTarget == null)
				{
					return false;
				}
				return true;
			}
		}

		protected override bool Filter(AutoCompletionInput input)
		{
			// Only local inputs are rejected here; absolute and other scopes continue.
			if (input.Scope == InputScope.Local)
			{
				return false;
			}
			// Only an Invalid parser result is rejected, so any other result of the address parse
			// still reaches the address filter.
			if (input.Absolute.Result == Framework.Parser.ParserResult.Invalid)
			{
				return false;
			}
			IList<IFilterBehaviour> behaviours = Context.BehaviourProvider.GetTagBehaviour(Context.AllowedTypes).ToPEList();
			// Excludes structure items of kind Constant, which carry no address.
			AutoCompletionFilter filter = !AttributeSetFilters.StructureItem.Kind.Is(ItemKind.Constant);
			// A tag passes this filter if any behaviour supplied for the allowed types accepts it,
			// and all three filters must hold together.
			AutoCompletionFilter filter2 = AutoCompletionFilter.Or(behaviours.Select((IFilterBehaviour behaviour) => behaviour.Filter));
			AutoCompletionFilter filter3 = Context.FilterFactory.GetAddressFilter(input.Absolute, input.Scope, Context.ListMode);
			DataProvider dataProvider = Context.GetDataProvider();
			IDataCollection<IBLTag> collection = DataContainer.From(dataProvider.Tags).Where(filter)
				.Where(filter2)
				.Where(filter3)
				.OrderBy(SortOrders.LogicalAddress.Ascending)
				.Select();
			if (collection.Count == 0)
			{
				return false;
			}
			base.Solutions = SolutionCollection.FromDataCollection(collection, CreateSolution);
			return true;
		}

		/// <summary>
		/// A tag entry shown by its address, with the tag's icon.
		/// </summary>
		private ISolution CreateSolution(IBLTag tag)
		{
			return new TagByAddressSolution(new TagAccess(tag, Context.GetIcon));
		}
	}
}
