/*
 * A browsable that is its own type info, so GetBrowsableType returns the instance itself. It has
 * no related objects, no base types and no icon. Unlike the row type info, the localized names are
 * null instead of empty. TypeName uses Type.ToString, which also gives the full name.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid
{
	/// <summary>
	/// browsable for the PnDnsConfigGrid
	/// </summary>
	internal class PnDnsConfigGridTopLevelBrowsable : IBrowsable, IBrowsableTypeInfo
	{
		public IBrowsableTypeInfo GetBrowsableType()
		{
			return this;
		}

		public IBrowsableCollection GetRelatedObjects(
			string[] relationNames,
			IBrowsingFilter filter,
			IBrowsingSorter sorter,
			string[] preloadAttributes,
			BrowsableCollectionBehavior collectionBehavior)
		{
			return null;
		}

		public bool IsLink => false;

		public bool IsDeleted => false;

		public bool SupportsMultiRelationQuery => false;

		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			return null;
		}

		public string GetNameOfNameAttribute()
		{
			return string.Empty;
		}

		public MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			return null;
		}

		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			return null;
		}

		public ImageResource GetIcon()
		{
			return null;
		}

		public string TypeName => GetType().ToString();
	}
}
