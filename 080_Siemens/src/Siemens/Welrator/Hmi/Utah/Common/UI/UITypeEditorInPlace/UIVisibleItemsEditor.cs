/*
 * UIVisibleItemsEditor edits in place with a borderless VisibleItemsControl, storing the context
 * before the base editor runs; Copy returns a new VisibleItemsControl with no context.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
  public class UIVisibleItemsEditor : UIInPlaceControlBase
  {
    public UIVisibleItemsEditor()
    {
      this.EditorControl = (IHmiUITypeEditorControl) new VisibleItemsControl();
      this.borderStyle = BorderStyle.None;
    }

    /// <summary>
    /// The context is stored before the base editor runs.
    /// </summary>
    public override object EditValue(
      ITypeDescriptorContext typeContext,
      IServiceProvider provider,
      object value)
    {
      this.SetContext(typeContext, provider);
      return base.EditValue(this.typeContext, provider, value);
    }

    public override Control Copy() => (Control) new VisibleItemsControl();
  }
}
