using System.Windows.Forms;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Shows the properties of an object in a modal dialog, where the object has a property view.
	/// </summary>
	public interface IPropertyDialog
	{
		DialogResult DoModalDialog(object selectedObject, IContext context);
		/// <summary>The dialog for the selected object and, edited with it, the other selected objects.</summary>
		DialogResult DoModalDialog(object selectedObject, object[] selectedObjects, IContext context);
		bool ObjectSupportsPropertyView(object selectedObject, IContext contextSnapIn);
		bool ObjectSupportsPropertyViewWithModalCheck(object selectedObject, IContext contextSnapIn);
	}
}
