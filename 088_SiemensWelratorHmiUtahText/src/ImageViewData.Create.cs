using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>A new row of the image grid: a new image in the images' system folder.</summary>
	public partial class ImageViewData
	{
		/// <summary>
		/// Creates the image of a new row in the image manager's system folder; where the grid shows no
		/// name column, the image gets the internal name. A failed creation adds no row.
		/// </summary>
		private void HandleCreate(object sender, HmiObjectViewDataCreateEventArgs args)
		{
			IHmiObjects manager = this.imageManager as IHmiObjects;
			IHmiFolder systemFolder = this.imageManager?.SystemFolder;
			if (manager == null || systemFolder == null)
			{
				return;
			}
			string name = null;
			if (args.CreationHints != null && args.CreationHints.UnaffectedColumns != null
				&& args.CreationHints.UnaffectedColumns.Contains("Name"))
			{
				name = HmiObjectConstants.InternalObjectName;
			}
			IHmiObject image = manager.CreateHmiObject(systemFolder.Handle, name);
			if (image != null)
			{
				args.NewObject = image;
			}
		}
	}
}
