/*
 * Declares a per-block compile callback that returns a flag, and an event writer taking a target,
 * make scope and make mode.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Tech.Telemetry.DOL
{
	internal interface ITOTelemetryCompileHandler
	{
		bool OnBlockCompiled(IBlock block);
		void WriteEvent(ICoreObject target, MakeScope scope, MakeMode mode);
	}
}
