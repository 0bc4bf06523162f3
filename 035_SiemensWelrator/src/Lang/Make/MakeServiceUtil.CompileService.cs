using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Common.Toolbox;

namespace Siemens.Welrator.Lang.Make
{
	/// <summary>
	/// The MakeServiceUtil class is a facade to simplify the access to a SPL compiler.
	/// </summary>
	[PublicUse]
	public static class MakeServiceUtil
	{
		/// <summary>
		/// Loads the make service by name for the object and returns its current context; a null
		/// object throws.
		/// </summary>
		public static IMakeContext GetCurrentMakeContext(this ICoreObject blockOrTarget)
		{
			if (blockOrTarget == null)
			{
				throw new ArgumentNullException("blockOrTarget");
			}

			IMake service = blockOrTarget.LoadDlc<IMake>("SPL.Make");
			return service.CurrentContext;
		}
	}
}
