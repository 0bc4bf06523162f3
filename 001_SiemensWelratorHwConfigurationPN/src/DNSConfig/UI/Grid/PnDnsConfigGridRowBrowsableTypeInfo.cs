/*
 * Type info for grid rows: no base types and no icon, empty names, and the class's full name as
 * TypeName.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI.Grid
{
	/// <summary>
	/// Type info and commands for PnDnsConfigGridRowBrowsable
	/// </summary>
	internal class PnDnsConfigGridRowBrowsableTypeInfo : IBrowsableTypeInfo
	{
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
			// The empty string becomes a MultiLanguageString through an implicit conversion.
			return string.Empty;
		}

		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			return string.Empty;
		}

		public ImageResource GetIcon()
		{
			return null;
		}

		public string TypeName => GetType().FullName;
	}
}
