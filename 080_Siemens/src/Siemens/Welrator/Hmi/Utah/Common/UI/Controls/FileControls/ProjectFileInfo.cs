using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Integrations=Siemens.Welrator.Hmi.Utah.Common.Base.Integrations;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.FileControls
{
	#region ClassDefinition
	/// <summary>
	/// Project file info object contains information for: 
	/// 1) project file icon
	/// 2) project display name
	/// 3) full path file name
	/// 4) all applications associated with project start-info objects.
	/// 5) setting if this project belong to STEP7 integrated project.
	/// </summary>
	public class ProjectFileInfo : Siemens.Welrator.Hmi.Utah.Common.Base.IProjectFileInfo
	{
		/// <summary>
		/// Holds the values it is given without copying them, so startInfos stays shared with the
		/// caller.
		/// </summary>
		public ProjectFileInfo(string displayName,System.Drawing.Icon fileIcon,string file,System.Collections.IDictionary startInfos,bool step7integrated)
		{
			this.displayName = displayName;
			this.fileIcon = fileIcon;
			// Adjusts the size of the given icon object in place, before the getters expose it.
			Siemens.Welrator.Hmi.Utah.Common.Utils.Win32.FrameworkBugFix.UpdateIconSize(this.fileIcon);
			this.file = file;
			this.startInfos = startInfos;		
			this.isStepIntegrated = step7integrated;
		}
		#region Foo
		/// <summary>
		/// Provides integration information.
		/// </summary>
		public string[] Integration 
		{
			get 
			{
				// Returns a new array on each read, so callers may change it. It is empty when the
				// project is not integrated with STEP7, and never null.
				if (isStepIntegrated)
				{
					return new string[] { Integrations.STEP7 };
				}
				else
					return new string[] { };
			}
		}
		
		public string DisplayName
		{
			get{return displayName;}
		}
		public System.Drawing.Icon FileIcon
		{
			get{return fileIcon;}
		}
		public string File
		{
			get{return file;}
		}
		/// <summary>
		/// Hands out the dictionary passed to the constructor, so changes made through it reach
		/// every holder of this object.
		/// </summary>
		public System.Collections.IDictionary StartInfos
		{
			get{return startInfos;}
		}
		#endregion
		
		#region Members

		private bool isStepIntegrated;
		private string file=String.Empty;
		private string  displayName;
		private System.Drawing.Icon  fileIcon;
		private System.Collections.IDictionary startInfos;
		#endregion
		
	}
	#endregion
}
