using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter
{
	/// <summary>
	/// Connects a property of the selected objects to its type converter and editor, and runs
	/// the undoable transaction of an edit.
	/// </summary>
	public interface IUITypeAdapter : ITypeDescriptorContext
	{
		IContext Context { get; set; }
		string PropertyName { get; set; }
		object SelectedObject { get; set; }
		object[] SelectedObjects { get; }
		Type SelectedType { get; set; }
		PropertyDescriptor[] PropertyDescriptors { get; }
		TypeConverter TypeConverter { get; }
		UITypeEditor TypeEditor { get; }
		UITypeEditorEditStyle EditStyle { get; }
		void SetSelectedObjects(object selectedObject, object[] selectedObjects);
		DesignerTransaction CreateTransaction(string name);
		DesignerTransaction CreateTransaction(bool editProperty, string name);
		DesignerTransaction CreateEditPropertyTransaction(bool force, bool nested);
		void FinishUtahTransaction(bool commit);
	}
}
