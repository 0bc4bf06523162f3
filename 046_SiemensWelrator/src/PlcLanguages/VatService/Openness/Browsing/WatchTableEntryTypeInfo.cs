/*
 * Supplies fixed browsing type information for watch table entries: the type name, no base types
 * and no icon, localized names that return the raw attribute name or type name, and Name as the
 * name attribute.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensibility;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
	internal class WatchTableEntryTypeInfo : IBrowsableTypeInfo
	{
		private string m_TypeName = "Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry";
		public string TypeName => m_TypeName;

		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			return null;
		}

		public ImageResource GetIcon()
		{
			return null;
		}

		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			return attributeName;
		}

		public MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			// The plural flag is ignored, so singular and plural both give the type name.
			return new MultiLanguageString(m_TypeName);
		}

		public string GetNameOfNameAttribute()
		{
			return "Name";
		}

	}
}
