/*
 * An event source tied to one controller target, exposed as a core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    internal interface IFailsafePlcSpecificEventSourcePlugin : IFailsafeEventSourcePlugin
	{
		ICoreObject ControllerTarget { get; }
	}
}
