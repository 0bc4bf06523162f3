/*
 * Supplies DateTimePickerControl as the in-place editor: Copy and CreateEditorControl each return
 * a new instance. When a context with an instance is given, the edit style is None, so no dropdown
 * or dialog button is offered; otherwise the base class decides.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	using System.Drawing.Design;
	using System.Windows.Forms;
	using Siemens.Welrator.Hmi.Utah.Common.Base;

	public class DateTimePickerInPlaceEditor : UIInPlaceControlBase
	{

		public DateTimePickerInPlaceEditor()
		{

			editStyle = System.Drawing.Design.UITypeEditorEditStyle.None;
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{

			if (context != null && context.Instance != null)
			{
				return editStyle;
			}
			return base.GetEditStyle(context);

		}

		public override Control Copy()
		{
			return new DateTimePickerControl();
		}

		protected override IHmiUITypeEditorControl CreateEditorControl()
		{
			return new DateTimePickerControl();
		}
	}
}
