/*
 * Checks a failsafe debug entry for modification against the current debug status and returns a
 * message cell; OperandRangeState lists three outcomes for range handling.
 */
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
	internal interface IFailsafeOperandChecker
	{
		IMessageCell CheckFOperandForModify(IFailsafeEntry debugEntry, CurrentDebugStatus currentStatus);
	}

	internal enum OperandRangeState
	{
		Error,
		Ignored,
		NeedsHandling,
	}
}
