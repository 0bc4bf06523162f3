/*
 * Declares a single member: the FailsafeInfo core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IAuthorizationTarget
	{
		ICoreObject FailsafeInfo { get; }
	}
}
