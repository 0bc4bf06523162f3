using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	[PublicUse]
	public class TemplateValue
	{
		#region Fields

		//SECTION [initialized fields] (DO NOT DELETE THIS LINE!)

		readonly TemplateType m_Type;
		readonly string m_Name;
		readonly string m_Value;

		#endregion

		#region Construction and Destruction

		/// <summary>
		/// Values are stored as given and never change afterwards.
		/// </summary>
		public TemplateValue(TemplateType templateType, string nameInBlock, string value)
		{
			m_Type = templateType;
			m_Name = nameInBlock;
			m_Value = value;
		}

		#endregion // Construction and Destruction

		#region Properties

		//SECTION [properties] (DO NOT DELETE THIS LINE!)

		public TemplateType Type
		{
			get { return m_Type; }
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string Value
		{
			get { return m_Value; }
		}

		#endregion // Properties

		#region Methods

		//SECTION [methods] (DO NOT DELETE THIS LINE!)

		#endregion // Methods
	}
}
