/*
 * Internal event source with one logging call when a code block is deleted and one when it is
 * created. The DlcServiceId attribute gives it a service id string.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal
{
    /// <summary>
    /// ETW-Event Sourcer for the BlockHandling diagnostics
    /// </summary>
    [DlcServiceId("ISplBlockHandlingEventSource")]
    internal interface ISplBlockHandlingEventSource
    {
		void LogBlockDeleted(Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock codeBlock);

		void LogBlockCreated(Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock codeBlock);
    }
}
