using System;

using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// Error handling of the project's code: which caught exceptions must not be swallowed.
	/// </summary>
	public static class ProjectError
	{
		/// <summary>Rethrows the exceptions after which the application has to terminate.</summary>
		public static void CheckRethrowGlobalExceptions(Exception ex)
		{
			SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
		}
	}
}
