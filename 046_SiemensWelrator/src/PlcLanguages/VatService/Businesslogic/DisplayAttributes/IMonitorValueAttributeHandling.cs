/*
 * Maps a long status code to the display attributes of a monitored line: whether it is valid, plus
 * its tooltip, help id and icon.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.DisplayAttributes
{
	internal interface IMonitorValueAttributeHandling
	{
		bool StatusRepresentsValidMonitorValue(long status);
        MultiLanguageString GetTooltip(long status, IVarLineInternal line);
		string GetCascadedTooltipHelpId(long status);
		ImageResource GetIcon(long status);
		/// <summary>
		/// Yields the long status that the four other members take as input.
		/// </summary>
		long GetMonitorStatus(IVarLineInternal line, bool triggerNow, JobResult jobResult);
	}
}
