using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Theme
{
	/// <summary>
	/// The sizes of the engineering's theme: the size of the small images (menus, tool bars, trees
	/// and tabs), which is the system's small icon size.
	/// </summary>
	public static class Metrics
	{
		public static Size CommonImageSize
		{
			get { return SystemInformation.SmallIconSize; }
		}

		public static int CommonImageHeight
		{
			get { return CommonImageSize.Height; }
		}
	}
}
