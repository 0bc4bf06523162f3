using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// In-place editor with no border that hosts a ContainerControl; Copy returns a new one.
	/// </summary>
	public class UIContainerEditor : UIInPlaceControlBase
	{
		public UIContainerEditor()
		{
			EditorControl = new ContainerControl();
			//The control must not have a border because it's not possible to 
			//move the border to the parent
			borderStyle = BorderStyle.None;
		}

		public override object EditValue(
			System.ComponentModel.ITypeDescriptorContext typeContext,
			System.IServiceProvider provider,
			object value)
		{
			// Stores the context so the base EditValue receives the stored typeContext.
			this.SetContext(typeContext, provider);
			return base.EditValue(this.typeContext, provider, value);
		}


		public override System.Windows.Forms.Control Copy()
		{
			return new ContainerControl();
		}
	}
}
