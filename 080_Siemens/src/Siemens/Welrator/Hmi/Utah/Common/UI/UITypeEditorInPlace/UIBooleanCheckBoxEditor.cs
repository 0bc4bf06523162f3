using System.Resources;
using System.Drawing.Design;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Common.UI;

#if ((!SDK))
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
#else
using Siemens.ROS.HMIRT.Error;
#endif

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// HmiCommonUITypeEditor for choosing a bool value using a CheckBox. 
	/// </summary>
	public class UIBooleanCheckBoxEditor : UIInPlaceControlBase
	{

		#region Constructors
		public UIBooleanCheckBoxEditor()
		{
			//The control must not have a border because it's not possible to
			//move the border to the parent
			borderStyle = BorderStyle.None;
		}
		#endregion

		public override bool IsEnumHelpIdAllowed
		{
			get
			{
				return false;
			}
		}

		public override System.Windows.Forms.Control Copy()
		{
			return new BooleanCheckBoxControl();
		}

		protected override IHmiUITypeEditorControl CreateEditorControl()
		{
			return new BooleanCheckBoxControl();
		}
	}
}
