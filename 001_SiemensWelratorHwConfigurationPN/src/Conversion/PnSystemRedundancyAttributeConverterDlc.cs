using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion
{
  /// <summary>
  /// Converter used to convert submodule attributes if necessary.
  /// </summary>
  internal sealed class PnSystemRedundancyAttributeConverterDlc : DlcBase, IConverter
  {
    /// <summary>
    /// Gets called, when to-be-converted device items of a given type are present in the project.
    /// </summary>
    /// <param name="objectToConvert">The object to convert.</param>
    /// <param name="info">Information object about types and minimum versions.</param>
    /// <param name="support"><see cref="IConverterSupport"/> for interface support validation.</param>
    /// <param name="context"><see cref="IConverterContext"/> for mutli project conversion.</param>
    /// <returns>Returns false if conversion fails.</returns>
    public bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
    {
      // All four arguments are required, although only objectToConvert is used.
      if (objectToConvert == null)
      {
        throw new ArgumentNullException(nameof(objectToConvert));
      }

      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }

      if (support == null)
      {
        throw new ArgumentNullException(nameof(support));
      }

      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }

      // Without the facade DLC the conversion reports failure and changes nothing.
      if (objectToConvert.LoadHwcnBasicsFacadeDlc() == null)
      {
        return false;
      }

      // The linked collection is disposed when the loop ends.
      using (var logicalElements = objectToConvert.GetLinkedObjects(
        HWObjectData.LogicalElements,
        GetLinkedObjectsFlags.IncludeSlaveObjects))
      {
        foreach (ICoreObject object2Convert in logicalElements)
        {
          // Only interface submodules are converted. Other logical elements are skipped.
          if (DeviceItemType.IsInterfaceSubmodule(object2Convert))
          {
            // A new converter and synchronization helper are created for each submodule.
            IIODeviceAttributeConverter converter = new IODeviceAttributeConverter(object2Convert, new SysRedSynchronizationHelper());
            converter.ConvertAttributes();
          }
        }
      }

      // Returns true even when no interface submodule was found.
      return true;
    }

    /// <summary>
    /// Call to clone a Dlc into a new working context.
    /// </summary>
    /// <param name="workingContext">The new working context.</param>
    /// <returns>A cloned instance of this Dlc.</returns>
    public override IDlc Clone(IWorkingContext workingContext)
    {
      // Returns null when the clone cannot attach to the new context.
      IDlc newInstance = new PnSystemRedundancyAttributeConverterDlc();
      return newInstance.Attach(workingContext) ? newInstance : null;
    }
  }
}
