/*
 * Parameterless callback type used by the table's DeleteForceJobLimitationExceededLine event.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
	internal delegate void DeleteForceJobLimitationExceededLine();
}
