using System;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
	/// <summary>
	/// Window procedure help for controls that are their own UI automation providers.
	/// </summary>
	public static class ControlExtension
	{
		private const int WM_GETOBJECT = 0x003D;

		/// <summary>
		/// Answers a WM_GETOBJECT request for the control's automation root object with the control's
		/// own provider. Returns true when the message is answered (it must then not reach the base
		/// window procedure).
		/// </summary>
		public static bool HandleGetObjectMessageForAutoTest(this Control control, ref Message m)
		{
			IRawElementProviderSimple provider = control as IRawElementProviderSimple;
			if (m.Msg != WM_GETOBJECT || provider == null || m.LParam.ToInt64() != AutomationInteropProvider.RootObjectId)
			{
				return false;
			}
			m.Result = AutomationInteropProvider.ReturnRawElementProvider(control.Handle, m.WParam, m.LParam, provider);
			return true;
		}
	}
}
