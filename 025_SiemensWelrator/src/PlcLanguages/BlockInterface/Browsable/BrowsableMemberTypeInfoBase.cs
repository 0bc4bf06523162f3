/*
 * Implements the browsable type description shared by the member type singletons. The type name
 * and the base type list come from the constructor, while the icon, attribute names and name
 * attribute are the same for every subclass.
 */
namespace Siemens.Welrator.PlcLanguages.BlockInterface.Browsable
{
	using System;
	using System.Reflection;

	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.DomainServices.StructureProvider;
	using Siemens.Welrator.Common.Helpers.TypeLoader;
	using Siemens.Welrator.PlcLanguages.Toolbox;
	using Siemens.Welrator.PlcLanguages.Toolbox.Resources;
	using Siemens.Welrator.PlcLanguages.Toolbox.TiaAdapter;

	/// <summary>
	/// Type info for browsable instances of LeafStructureItem and ContainerStructureItem
	/// </summary>
	internal abstract class BrowsableMemberTypeInfoBase : IBrowsableTypeInfo
	{
		#region Private members

		private readonly IBrowsableTypeInfo[] m_BaseTypes;
		private readonly string m_BrowsableTypeName;
		private ImageResource m_Image;
		#endregion

		#region Ctor

		protected BrowsableMemberTypeInfoBase(string browsableTypeName, params IBrowsableTypeInfo[] baseTypes)
		{
			m_BrowsableTypeName = browsableTypeName;
			// The params array is kept as passed, and GetBaseTypes returns this same array rather
			// than a copy.
			m_BaseTypes = baseTypes;
		}

		#endregion //Ctor

		#region IBrowsableTypeInfo

		string IBrowsableTypeInfo.TypeName => m_BrowsableTypeName;

		IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
		{
			return m_BaseTypes;
		}

		ImageResource IBrowsableTypeInfo.GetIcon()
		{
			// The icon is built on the first request, and the same ImageResource is returned on
			// later calls.
			if (m_Image == null)
			{
				m_Image = new ImageResource(
					Assembly.GetExecutingAssembly(),
					"Siemens.Simatic.Lang.IPI.BL.Resources.Resource",
					"ICO_IECPL_ElementDB");
			}
			return m_Image;
		}

		MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
		{
			return new MultiLanguageString(attributeName);
		}

		MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
		{
			// The empty string reaches the caller through a conversion to MultiLanguageString, so
			// no localized type name is offered.
			return string.Empty;
		}

		string IBrowsableTypeInfo.GetNameOfNameAttribute()
		{
			return "Name";
		}

		#endregion //IBrowsableTypeInfo

	}
}
