using System;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.Lang.Toolbox.Tia.Utilities.Dpi
{
  /// <summary>
  /// Extensions for <see cref="DpiAwarenessHelper"/>
  /// </summary>
  public static class DpiAwarenessHelperExtensions
  {
    /// <summary>
    /// Calculates the size which is independent from the resolution.
    /// (e.g. if run between multiple monitors which have different resolutions)
    /// </summary>
    /// <returns>desired unscaled value</returns>
    public static int GetUnscaledValue(this int pixelValue)
    {
      // application is not dpi relevant => return value
      if (!DpiAwarenessHelper.IsDpiAwarenessEnabled)
      {
        return pixelValue;
      }

      // the resolution can change while the application is running
      return (int)Math.Round(pixelValue / GetDisplayScaleFactor());
    }

    private static float GetDisplayScaleFactor()
    {
      // 96 DPI is the 100 % baseline, e.g. 144 DPI gives 1.5, so 150 pixels become 100.
      return DpiAwarenessHelper.DeviceDpi / 96f;
    }
  }
}
