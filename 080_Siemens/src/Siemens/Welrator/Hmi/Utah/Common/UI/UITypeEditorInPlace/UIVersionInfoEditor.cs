/*
 * UIVersionInfoEditor edits version information in place with a VersionInfoControl, storing the
 * context before the base editor runs and giving each copy the editor's UtahContext.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
  public class UIVersionInfoEditor : UIInPlaceControlBase
  {
    /// <summary>
    /// Unlike most sibling editors, the border style is left at the base class's value.
    /// </summary>
    public UIVersionInfoEditor() => this.EditorControl = (IHmiUITypeEditorControl) new VersionInfoControl();

    public override object EditValue(
      ITypeDescriptorContext typeContext,
      IServiceProvider provider,
      object value)
    {
      this.SetContext(typeContext, provider);
      return base.EditValue(this.typeContext, provider, value);
    }

    /// <summary>
    /// The copy gets the editor's UtahContext as its Context.
    /// </summary>
    public override Control Copy()
    {
      VersionInfoControl copy = new VersionInfoControl();
      ((IHmiUITypeEditorControl)copy).Context = this.UtahContext;
      return copy as Control;
    }
  }
}
