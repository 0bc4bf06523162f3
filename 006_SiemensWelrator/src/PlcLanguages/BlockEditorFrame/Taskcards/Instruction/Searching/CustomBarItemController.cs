using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	/// <summary>
	/// This controller is triggered when a key down event occurs,
	/// </summary>
	class CustomBarItemController : CompositeBarItemController
	{
		#region CompositeBarItemController Members

		/// <summary>
		/// If the Return key is pressed, the value from the control is commited and action excecuted.
		/// </summary>
		protected override void OnKeyDownOnControl(IBarItem barItem, Control control, KeyEventArgs keyEvent)
		{
			// All three arguments are checked before the key test, so a null argument throws even
			// for keys other than Return.
			if (barItem == null)
				throw new ArgumentNullException("barItem");
			if (control == null)
				throw new ArgumentNullException("control");
			if (keyEvent == null)
				throw new ArgumentNullException("keyEvent");

			// Only Return commits and executes; every other key goes straight to the base handling
			// below.
			if (keyEvent.KeyCode == Keys.Return)
			{
				// The typed text is pushed to the bound adapter before the action runs, so the
				// search executed next sees the current text rather than the last committed value.
				UpdateValue(barItem.WrappedControl);

				// Commit action generally occurs by defalut:
				barItem.ActionItem.Execute();

				// Do not proceed this key event - prevent system beep:
				keyEvent.Handled = true;
			}

			// Carry on handling the event!
			base.OnKeyDownOnControl (barItem, control, keyEvent);
		}

		#endregion

		/// <summary>
		/// Updates the data object value (TwoWay binding mode - Target => Source - only).
		/// The object is cast to service provider interface and the specific
		/// CustomControlFacade.UpdateValue method is called.
		/// </summary>
		static void UpdateValue(Control itemControl)
		{
			// Cast the WrappedControl to IServiceProvider:
			IServiceProvider provider = itemControl as IServiceProvider;
			// A control that is not a service provider is skipped silently; the action below still
			// runs with the previous value.
			if (provider != null)
			{
				// The direct cast throws if the registered facade is of another type, and a null
				// result fails on the next call.
				CustomControlFacade wrappedTextbox = (CustomControlFacade)provider.GetService<IControlFacade>(); // Call of the extension method

				// Update Control object "FacadeBase" by calling explicit UpdateValue():
				wrappedTextbox.UpdateValue();
			}
		}
	}
}
