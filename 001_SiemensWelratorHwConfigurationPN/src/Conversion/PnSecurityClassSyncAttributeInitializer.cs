using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnSecurityClass;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion
{
  /// <summary>
  /// Implements the <see cref="IPnSecurityClassSyncAttributeInitializer"/>.
  /// Responsible for installation supported sync attributes and links
  /// </summary>
  public class PnSecurityClassSyncAttributeInitializer : IPnSecurityClassSyncAttributeInitializer
  {
    /// <summary>
    /// Performs installation of sync attributes and links on specified object.
    /// </summary>
    /// <param name="objectToConvert">The object converted.</param>
    /// <param name="initializerHelper">The initializer helper.</param>
    public void Initialize(ICoreObject objectToConvert, IPnSecurityClassSyncAttributeInitializerHelper initializerHelper)
    {
      // A null object is skipped silently, while a null helper throws.
      if (objectToConvert == null)
      {
        return;
      }

      if (initializerHelper == null)
      {
        throw new ArgumentNullException(nameof(initializerHelper));
      }

      // Only objects whose type declares security class 1 sync support receive attributes. A
      // missing declaration reads as false.
      if (!initializerHelper.GetAttributeValue<bool>
        (objectToConvert, "PnSecurityClass1SyncSupported"))
      {
        return;
      }

      // The head module check comes first and returns early. An object that is both kinds only
      // receives the head-module attributes.
      if (initializerHelper.IsHeadModule(objectToConvert))
      {
        initializerHelper.AddAttribute(objectToConvert, "SNMPSynchronizeSettings");
        initializerHelper.AddAttribute(objectToConvert, "BackPackRequired");
        return;
      }

      // Objects that are neither a head module nor an interface submodule are left unchanged.
      if (initializerHelper.IsInterfaceSubmodule(objectToConvert))
      {
        initializerHelper.AddAttribute(objectToConvert, "DCPSynchronizeSettings");
      }
    }
  }
}
