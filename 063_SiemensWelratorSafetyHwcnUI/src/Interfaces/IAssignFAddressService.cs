/*
 * Exposes the board selection control, plus a call that disposes the controller.
 */
using Siemens.Automation.DomainServices.UI.OnlineCommon;

namespace Siemens.Welrator.Safety.Hwcn.UI.Interfaces
{
	public interface IAssignFAddressService
	{
		IBoardSelectionControl SelectionBoard { get; }

		void DisposeController();
	}
}
