using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI
{
	/// <summary>
	/// One user-defined attribute as a row of the udas editor's grid: the attribute and the UI
	/// context its values are read and written through. A row relates to no further objects.
	/// </summary>
	internal sealed class BrowsableUda : IBrowsable
	{
		public BrowsableUda(UDA uda, UdaUiContext uiContext)
		{
			Uda = uda;
			UiContext = uiContext;
		}

		public UDA Uda { get; }

		public UdaUiContext UiContext { get; }

		public bool IsDeleted
		{
			get { return false; }
		}

		public bool IsLink
		{
			get { return false; }
		}

		public bool SupportsMultiRelationQuery
		{
			get { return false; }
		}

		public IBrowsableTypeInfo GetBrowsableType()
		{
			return null;
		}

		public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			return new BrowsableCollection(null, sorter, filter, collectionBehavior);
		}
	}
}
