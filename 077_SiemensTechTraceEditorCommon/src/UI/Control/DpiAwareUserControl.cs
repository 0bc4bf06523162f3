/*
 * Base for user controls that apply DPI-aware auto-scale dimensions and mode at construction, with
 * layout suspended meanwhile.
 */
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Dpi;

namespace Siemens.TechTrace.Editor.Common.UI.Control
{
  public class DpiAwareUserControl: UserControl
  {
    protected DpiAwareUserControl()
    {
      SuspendLayout();
      DpiAwarenessHelper.ApplyAutoScaleDimension(this);
      DpiAwarenessHelper.ApplyAutoScaleMode(this);
      ResumeLayout();
    }
  }
}
