using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using System.Diagnostics;

namespace Siemens.Welrator.Rse.Logic.Scripting
{
	/// <summary>
	/// Represents the browsable type info of the "block argument" object.
	/// </summary>
	internal class BlockArgumentBrowsableTypeInfo : IBrowsableTypeInfo
	{
		private string m_TypeName;

		/// <summary>
		/// Initializes a new instance of the BlockArgumentBrowsableTypeInfo.
		/// </summary>
		internal BlockArgumentBrowsableTypeInfo(string typeName)
		{
			// The name is stored unchecked; plural and singular names are built from it.
			m_TypeName = typeName;
		}

		/// <summary>
		/// Gets the type name of the type.
		/// </summary>
		/// <value>The type name.</value>
		/// <remarks>Scripting</remarks>
		public string TypeName
		{
			[DebuggerStepThrough]
			get { return m_TypeName; }
		}
		
		/// <summary>
		/// Returns the base types of the type.
		/// </summary>
		/// <returns>The base types.</returns>
		/// <remarks>Scripting</remarks>
		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			// Null means no base types; callers must not expect an empty array.
			return null;
		}

		/// <summary>
		/// Returns the icon of the type.
		/// </summary>
		/// <returns>The icon.</returns>
		/// <remarks>Scripting</remarks>
		public ImageResource GetIcon()
		{
			return null;
		}

		/// <summary>
		/// Retrieves the localized name of an attribute in the kernel language.
		/// </summary>
		/// <param name="attributeName">The unqualified attribute name.</param>
		/// <returns>The localized (English) attribute name.</returns>
		/// <remarks>Scripting, Persistence</remarks>
		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			// Attribute names are not translated; the unqualified name itself serves as the
			// localized name.
			return new MultiLanguageString(attributeName);
		}
		
		/// <summary>
		/// Retrieves the localized name of the type in the kernel language.
		/// </summary>
		/// <param name="plural">True for plural, false for singular.</param>
		/// <returns>The type name in the kernel language (None.English).</returns>
		/// <remarks>Scripting, Persistence</remarks>
		public MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			if (plural)
			{
				// The plural is the type name with "s" appended, e.g. "...UserBlockBlockArgument"
				// becomes "...UserBlockBlockArguments".
				return new MultiLanguageString(TypeName + "s");
			}

			return new MultiLanguageString(TypeName);
		}

		/// <summary>
		/// Gets the name of the attribute that should be used for "Name" operations.
		/// </summary>
		/// <returns>The name of the object that should be used for "Name" operations.</returns>
		/// <remarks>Scripting</remarks>
		public string GetNameOfNameAttribute()
		{
			// For now always return Name, because there is only one name for UDPs.
			return "Siemens.Simatic.Rse.Scripting.BlockArgument.Name";
		}
	}
}
