/*
 * Wraps an ISplSwType in a value type for data binding. It is built either from a type object or
 * by parsing a name through an ITypeConverter. ToString yields the type name, which the drop-down
 * matching compares against.
 */
using System;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal struct OperandSoftwareTypeItem
	{
		private readonly ISplSwType m_InnerType;

		public ISplSwType Type { get { return m_InnerType; } }

		public OperandSoftwareTypeItem(ISplSwType type)
		{
			m_InnerType = type;
		}

		public OperandSoftwareTypeItem(ITypeConverter converter, string value)
		{
			m_InnerType = converter.ConvertToOperandSoftwareType(value);
		}

		#region System.Object overrides

		public override string ToString()
		{
			return m_InnerType.Name; 
		}

		#endregion
	}
}
