using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// A service that decides which folders an object picker shows and what its instance view lists
	/// for a folder.
	/// </summary>
	public interface IFolderIsVisibleInObjectPickerService
	{
		/// <summary>
		/// Whether the service decides on the folder; where it does, visible tells whether the
		/// picker shows it.
		/// </summary>
		bool IsVisible(ObjectPickerDropDown objectPicker, IHmiFolder folder, ref bool visible);

		/// <summary>May replace the tag of the selected folder by the provider of the objects listed for it.</summary>
		void GetBaseInfoProvider(ObjectPickerDropDown objectPicker, ref object tag);
	}
}
