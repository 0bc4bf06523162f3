using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	/// <summary>
	/// The program's dialog to choose a file to open or to save to, starting in the last directory
	/// (the context is the one of the calling view).
	/// </summary>
	public class FileOpenSaveDialog : IDisposable
	{
		private readonly FileDialog dialog;

		public FileOpenSaveDialog(IContext context, string lastDirectory, bool save, bool checkFileExists)
		{
			this.dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
			this.dialog.CheckFileExists = checkFileExists;
			this.dialog.InitialDirectory = lastDirectory;
			this.dialog.RestoreDirectory = true;
		}

		/// <summary>The file types offered ("name|pattern|name|pattern").</summary>
		public string FileFilter
		{
			get { return this.dialog.Filter; }
			set { this.dialog.Filter = value; }
		}

		public string Title
		{
			get { return this.dialog.Title; }
			set { this.dialog.Title = value; }
		}

		public string InitialDirectory
		{
			get { return this.dialog.InitialDirectory; }
			set { this.dialog.InitialDirectory = value; }
		}

		public string FileName
		{
			get { return this.dialog.FileName; }
			set { this.dialog.FileName = value; }
		}

		public DialogResult ShowDialog()
		{
			return this.dialog.ShowDialog();
		}

		public void Dispose()
		{
			this.dialog.Dispose();
		}
	}
}
