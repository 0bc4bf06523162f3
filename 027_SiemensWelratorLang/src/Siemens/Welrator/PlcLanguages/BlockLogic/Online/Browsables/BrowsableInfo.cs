/*
 * Describes a browsable type by a CLR type plus an optional subtype suffix; a subtyped info
 * reports the bare type as its only base type, and the localized names are the raw strings without
 * translation.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Browsables
{
	public class BrowsableInfo : IBrowsableTypeInfo
	{
		private readonly Type m_Type;
		private readonly string m_Subtype;

		public BrowsableInfo(Type type, string subtype = null)
		{
			m_Type = type;
			m_Subtype = subtype;
		}

		public string TypeName
		{
			get
			{
				// Example: a type whose FullName is A.B with subtype X gives A.B.X; a null or
				// empty subtype leaves A.B.
				string typeName = m_Type.FullName;
				if (!string.IsNullOrEmpty(m_Subtype))
				{
					typeName = typeName + "." + m_Subtype;
				}

				return typeName;
			}
		}

		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			if (!string.IsNullOrEmpty(m_Subtype))
			{
				return new IBrowsableTypeInfo[] { new BrowsableInfo(m_Type) };
			}

			return new IBrowsableTypeInfo[0];
		}

		public ImageResource GetIcon()
		{
			return null;
		}

		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			return (MultiLanguageString)attributeName;
		}

		public MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			return (MultiLanguageString)TypeName;
		}

		public string GetNameOfNameAttribute()
		{
			return "Name";
		}
	}
}
