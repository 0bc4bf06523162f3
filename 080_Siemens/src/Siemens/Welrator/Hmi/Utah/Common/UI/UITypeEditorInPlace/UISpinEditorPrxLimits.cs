/*
 * UISpinEditorPrxLimits swaps in SpinControlPrxLimit for both the editor's own control and its
 * copies, and gives each copy the editor's UtahContext.
 */
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
  public class UISpinEditorPrxLimits : UISpinEditor
  {
    /// <summary>
    /// The copy gets the editor's UtahContext, unlike the base SpinEditor's Copy.
    /// </summary>
    public override Control Copy()
    {
      SpinControlPrxLimit copy = new SpinControlPrxLimit(this.isInGrid);
      ((Base.IHmiUITypeEditorControl)copy).Context = this.UtahContext;
      return copy as Control;
    }

    protected override Base.IHmiUITypeEditorControl CreateEditorControl()
    {
      return (Base.IHmiUITypeEditorControl) new SpinControlPrxLimit(this.isInGrid);
    }
  }
}
