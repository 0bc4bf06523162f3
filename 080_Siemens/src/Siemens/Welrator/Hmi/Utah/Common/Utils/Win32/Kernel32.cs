using System.Runtime.InteropServices;
using System.Text;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Win32
{
	/// <summary>
	/// The calls of the kernel the HMI parts use.
	/// </summary>
	public static class Kernel32
	{
		/// <summary>The 8.3 short form of the path into the buffer; its length, or 0 where it fails.</summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern uint GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, uint cchBuffer);
	}
}
