/*
 * Abstracts the dialog window to its wait cursor, theme and closing.
 */
using Siemens.Automation.UI.Theming;

namespace Siemens.Welrator.Safety.Hwcn.UI.Interfaces
{
	internal interface IAssignFAddressDialogWindow
	{
		bool UseWaitCursor { get; set; }
		Theme Theme { get; }

		void Close();
	}
}
