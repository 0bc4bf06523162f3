/*
 * Declares a single lookup that yields the IEngineeringState for a given IWorkingContext.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Openness.State;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces
{
	internal interface IEngineeringStateOpns
	{
		IEngineeringState GetEngineeringState(IWorkingContext context);
	}
}
