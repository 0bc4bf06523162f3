using System.Drawing;
using System.Reflection;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// Works around a fault of the .NET Framework (2.0): it scales an icon's image but leaves the
	/// size the icon reports at the old value.
	/// </summary>
	public static class FrameworkBugFix
	{
		private static readonly FieldInfo iconSizeField =
			typeof(Icon).GetField("iconSize", BindingFlags.NonPublic | BindingFlags.Instance);

		/// <summary>Sets the size the icon reports to the size of its image (in place).</summary>
		public static void UpdateIconSize(Icon icon)
		{
			if (icon == null || iconSizeField == null)
			{
				return;
			}
			using (Bitmap image = icon.ToBitmap())
			{
				iconSizeField.SetValue(icon, image.Size);
			}
		}
	}
}
