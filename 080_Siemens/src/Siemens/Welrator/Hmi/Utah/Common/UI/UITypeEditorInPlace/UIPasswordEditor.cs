using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// UIPasswordEditor
	/// </summary>
	public class UIPasswordEditor : UIInPlaceControlBase
	{
		#region Construction and Destruction

		/// <summary>
		/// constructor
		/// </summary>
		public UIPasswordEditor()
		{
			// The constructor makes the shared editor control. It has no context assigned here.
			EditorControl = new PasswordControl();
		}


		#endregion

		#region Overrides

		/// <summary>
		/// Copies the PasswordControl that handles the UIHmiPassword.
		/// </summary>
		/// <returns>Copied version of the PasswordControl.</returns>
		public override System.Windows.Forms.Control Copy()
		{
			// Each copy gets the context as it stands when Copy is called.
			PasswordControl pc = new PasswordControl();
			((IHmiUITypeEditorControl)pc).Context = this.UtahContext;			

			return pc as Control;
		}
		#endregion
	}
}
