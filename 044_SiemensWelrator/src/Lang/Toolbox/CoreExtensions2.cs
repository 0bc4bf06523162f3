using System;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.Toolbox
{
  /// <summary/>
  public static class CoreExtensions2
  {
    /// <summary>
    /// Gets the core subtype attribute of a core object.
    /// </summary>
    public static string GetCoreSubtype(this ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException(nameof(coreObject));
      }

      // Reads the attribute set each call; nothing is cached.
      return coreObject.GetAttributeSet<ICoreAttributes>().Subtype;
    }

    /// <summary>
    /// Gets the core protection mode of a core object
    /// </summary>
    public static ProtectionMode GetCoreProtection(this ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException(nameof(coreObject));
      }

      return coreObject.GetAttributeSet<ICoreAttributes>().Protection;
    }
  }
}
