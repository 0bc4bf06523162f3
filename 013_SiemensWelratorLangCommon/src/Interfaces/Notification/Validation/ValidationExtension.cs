using Siemens.Automation.DomainServices.Base;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Common.Interfaces.Notification.Validation
{
	/// <summary>
	/// Extension methods that decide whether a working context can deliver change notifications.
	/// </summary>
	internal static class ValidationExtension
	{
		///<summary>
		/// Determines whether the <paramref name="workingContext"/> is a valid notification
		/// source.
		/// </summary>
		/// <param name="workingContext">The working context to check.</param>
		/// <returns>
		/// Returns <c>true</c>, if the <paramref name="workingContext"/> is valid
		/// notification source, otherwise <c>false</c>.
		/// </returns>
		internal static bool IsValidNotificationWorkingContext(this IWorkingContext workingContext)
		{
			// either the client is in inconsistent or deletion state,
			// then we could not enter the new context...
			// or the working context is a view.
			// Then we will not get a valid notification...
			if (workingContext.IsDetached ||
				workingContext.IsDetaching ||
				workingContext.IsViewContext)
			{
				// Detached, detaching and view contexts all yield false; any other context is
				// treated as a notification source.
				return false;
			}
			return true;
		}
	}
}
