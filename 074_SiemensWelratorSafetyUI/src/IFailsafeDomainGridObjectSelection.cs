/*
 * Exposes the core object currently selected in a failsafe domain grid.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IFailsafeDomainGridObjectSelection
	{
		ICoreObject SelectedObject { get; }
	}
}
