/*
 * Describes one parameter of a non-library instruction through ILibraryParameterInfo, with every
 * value fixed in the constructor and read back by the properties. The interface flags start at
 * zero, so edge-driven, required and visible are false for every instance and only connectability
 * depends on the section. Comment and the three payload arrays are always null, and a parameter
 * created without a type gets an undefined type instead.
 */
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Model.Idents;
using Types = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Lang.Model;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using InterfaceFlags = Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	/// <summary>
	/// Represents the infos about a parameter for building the param list control.
	/// </summary>
	internal class NonLibraryParameterInfo : ILibraryParameterInfo
	{
		#region Fields

		/// <summary>
		/// Connectable is false only for InOut parameters; every other section gives true.
		/// </summary>
		private bool m_IsConnectable;
		private bool m_IsEdgeDriven;
		private bool m_IsRequired;
		private bool m_IsVisibleInEditor;
		private InterfaceFlags			m_InterfaceFlags;
		private string					m_Name;
		private Section					m_Section;
		private string					m_TemplateReferenceCardinality;
		private string					m_TemplateReferenceType;
		private Types.ISplSwType m_Type = null;

		#endregion

		#region Construction

		public NonLibraryParameterInfo(string Name, Section Section, string templateReferenceCardinality, string templateReferenceType, Types.ISplSwType type = null)
		{
			m_InterfaceFlags = 0;
			// This compares the Section argument, since m_Section is assigned only below.
			m_IsConnectable		=   !( Section == Section.ikInOut );
			// m_InterfaceFlags was set to zero just above, so these three flag tests are false for
			// every instance.
			m_IsEdgeDriven		= ( ( m_InterfaceFlags & InterfaceFlags.OneEdge	) > 0 ) || ( ( m_InterfaceFlags & InterfaceFlags.Notch ) > 0 );
			m_IsRequired		= ( ( m_InterfaceFlags & InterfaceFlags.Required	) > 0 );
			m_IsVisibleInEditor	= ( ( m_InterfaceFlags & InterfaceFlags.Visible	) > 0 );

			this.m_TemplateReferenceCardinality	= templateReferenceCardinality;
			this.m_TemplateReferenceType		= templateReferenceType;

			m_Section				= Section;
			m_Name					= Name;
			m_Type = type;
			// A missing type becomes an undefined type of size 0 with an empty name, so Type is
			// never null.
			if (m_Type == null)
			{
				m_Type = Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory().CreateType(Types.TypeClass.OTUndefined, 0u, string.Empty);
			}
		}

		#endregion

		#region ILibraryParameterInfo Interface

		public string			Comment { get { return null; } }
		public InterfaceFlags	InterfaceFlags { get { return m_InterfaceFlags; } }
		public bool				IsConnectable { get { return m_IsConnectable; } }
		public bool				IsEdgeDriven { get { return m_IsEdgeDriven; } }
		public bool				IsRequired { get { return m_IsRequired; } }
		public bool				IsVisibleInEditor { get { return m_IsVisibleInEditor; } }
		public string			Name { get { return m_Name; } }
		public ArrayOfPayLoadBool	PayLoadBools { get { return null; } }
		public ArrayOfPayLoadInt	PayLoadInts { get { return null; } }
		public ArrayOfPayLoadString	PayLoadStrings { get { return null; } }

		/// <summary>
		/// Returns the param section of this param.
		/// </summary>
		public Section			Section { get { return m_Section; } }

		public string TemplateReferenceCardinality { get { return m_TemplateReferenceCardinality; } }

		/// <summary>
		/// CompilerUtility reads this to look up data-type conditions; null yields no conditions,
		/// and FindCorrespondingParameterForEqualType also skips an empty value.
		/// </summary>
		public string TemplateReferenceType { get { return m_TemplateReferenceType; } }

		public Types.ISplSwType Type { get { return m_Type; } }

		/// <summary>
		/// Splits Name into its real name and start index through PLCLibraryUtilities, reading the
		/// name anew on each call.
		/// </summary>
		public void GetStartIndex(out string realName, out int startIndex)
		{
			PLCLibraryUtilities.GetStartIndex(Name, out realName, out startIndex);
		}

        #endregion
    }

}
