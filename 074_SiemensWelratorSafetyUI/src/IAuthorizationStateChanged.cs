/*
 * Declares one event whose arguments are AuthorizationEventArgs.
 */
using System;

namespace Siemens.Welrator.Safety.UI
{
	public interface IAuthorizationStateChanged
	{
		event EventHandler<AuthorizationEventArgs> AuthorizationStateChanged;
	}
}
