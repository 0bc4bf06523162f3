// Stands in for the host framework's Siemens.Automation.UI.Dpi.DpiAwarenessHelper.
namespace Siemens.Automation.UI.Dpi
{
    public static class DpiAwarenessHelper
    {
        public static void ApplyAutoScaleDimension(System.Windows.Forms.ContainerControl control) => control.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        public static void ApplyAutoScaleMode(System.Windows.Forms.ContainerControl control) => control.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    }
}
