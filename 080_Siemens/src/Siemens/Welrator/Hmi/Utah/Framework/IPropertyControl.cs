/*
 * Contract for a property view control, which holds a context, resource manager, snap-in and
 * caption, takes new selections through SetSelection, and can be refreshed or run as a dialog.
 */
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	public interface IPropertyControl
	{
		IContext Context { get; }
		bool RunAsDialog { get; set; }

		Framework.Resources.IResourceManager ResourceManager { get; }
		/// <summary>
		/// not used
		/// </summary>
		/// <param name="Myview">not used</param>
		bool UpdateToolbar(string Myview);

		string Caption{get;set;}
		ISnapIn SnapIn { get; }
		void SetSelection(SelectionHolder selectedObjectStorage);
		PropertyClass PropertyClass { get; }
		void Refresh();

	}

	/// <summary>
	/// None is zero, so it is the default value of this enum.
	/// </summary>
	internal enum PropertyViewUserNotification
	{
		None = 0x0000,
		NoSelectedObject = 0x0001, //means COMMON_UI_PROPERTYVIEW_NO_SELECTION
		MaxSelectionNumber = 0x0002, //means  COMMON_UI_PROPERTYVIEW_MAX_SELECTION_NUMBER
	}
}
