using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The view of the project's images: the image list, the selected image, loading an image from
	/// a file into it, and editing it in the program the system opens image files with (the edited
	/// file is loaded back once that program ends).
	/// </summary>
	public class SplitterView : GridViewBase
	{
		private const string ImageFileFilter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico;*.emf;*.wmf|*.*|*.*";

		/// <summary>The view's services (this view).</summary>
		public IServiceProvider ServiceProvider
		{
			get { return this; }
		}

		/// <summary>Selects the object's row.</summary>
		public void SelectObject(object hmiObject, string propertyName)
		{
			IHmiObject selected = hmiObject as IHmiObject;
			if (selected != null)
			{
				this.SelectedHandle = selected.Handle;
			}
		}

		/// <summary>Edits the selected image in the program the system opens image files with.</summary>
		public void DoEdit()
		{
			IHmiImage image = this.SelectedHandle.GetHmiObject(this.context) as IHmiImage;
			if (image?.Image == null)
			{
				return;
			}
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
			image.Image.Save(file, ImageFormat.Png);
			using (Process process = Process.Start(new ProcessStartInfo(file) { UseShellExecute = true }))
			{
				process?.WaitForExit();
			}
			image.LoadImageFromFile(file);
			File.Delete(file);
		}

		/// <summary>Loads an image file the user picks into the image (or into a new image where none is given).</summary>
		public void DoLoad(IHmiImage image, bool createNew)
		{
			using (OpenFileDialog dialog = new OpenFileDialog { Filter = ImageFileFilter })
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				IHmiImage target = image;
				if (target == null || createNew)
				{
					IHmiObjects manager = (this.context?.GetService(typeof(IManagerHost)) as IManagerHost)?[TypeResolver.TextImage];
					target = manager?.CreateHmiObject(this.SelectedHandle.IsEmpty ? HmiObjectHandle.Empty : manager.GetHmiObject(this.SelectedHandle.Id)?.Parent ?? HmiObjectHandle.Empty) as IHmiImage;
				}
				if (target != null && target.LoadImageFromFile(dialog.FileName))
				{
					this.SelectObject(target, string.Empty);
				}
			}
		}
	}
}
