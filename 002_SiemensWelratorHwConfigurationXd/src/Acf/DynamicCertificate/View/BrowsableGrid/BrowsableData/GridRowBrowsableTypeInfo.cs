/*
 * Supplies a minimal type description for grid rows: the type name is this class's full .NET name,
 * and there are no base types, an empty name attribute and localized names, and no icon.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.BrowsableGrid.BrowsableData
{
	internal class GridRowBrowsableTypeInfo : IBrowsableTypeInfo
	{
		#region IBrowsableTypeInfo Members

		string IBrowsableTypeInfo.TypeName
		{
			get { return this.GetType().FullName; }
		}
		
		IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
		{
			return new IBrowsableTypeInfo[] { };
		}

		string IBrowsableTypeInfo.GetNameOfNameAttribute()
		{
			return string.Empty;
		}

		MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
		{
			return string.Empty;
		}

		MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
		{
			return string.Empty;
		}

		ImageResource IBrowsableTypeInfo.GetIcon()
		{
			return null;
		}
		#endregion
	}
}
