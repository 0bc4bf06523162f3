using System.Security.Principal;
using System.Threading;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The rights the program runs with.
	/// </summary>
	public static class SecurityChecker
	{
		/// <summary>A mutex of the name seen by all sessions of the machine.</summary>
		public static Mutex CreateGlobalMutex(bool initiallyOwned, string name)
		{
			return new Mutex(initiallyOwned, @"Global\" + name);
		}

		/// <summary>Whether the program runs with administrator rights.</summary>
		public static bool IsElevated()
		{
			using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
			{
				return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
			}
		}
	}
}
