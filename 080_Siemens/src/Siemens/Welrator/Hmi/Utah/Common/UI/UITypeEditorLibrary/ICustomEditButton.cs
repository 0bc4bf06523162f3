using System;
using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// A type editor whose edit button shows its own picture and tool tip, from resources of the
	/// given type.
	/// </summary>
	public interface ICustomEditButton
	{
		string ButtonId(ITypeDescriptorContext context);
		string ToolTipId(ITypeDescriptorContext context);
		Type ResourceType(ITypeDescriptorContext context);
	}
}
