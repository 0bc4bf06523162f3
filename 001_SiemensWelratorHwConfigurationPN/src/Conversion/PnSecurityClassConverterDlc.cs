using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnSecurityClass;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion
{
  /// <summary>
  /// Converter Dlc responsible for converting CoreObjects which have PnSecurityClass syncrhonization enabled
  /// by setting value to PnSecurityClassSyncEnabled attribute.
  /// </summary>
  internal sealed class PnSecurityClassConverterDlc : DlcBase, IConverter, IPnSecurityClassConverterDlc
  {
    /// <summary>
    /// Gets or sets the initializer helper.
    /// </summary>
    /// <value>The initializer helper.</value>
    public IPnSecurityClassSyncAttributeInitializerHelper InitializerHelper { get; set; } =
      new PnSecurityClassSyncAttributeInitializerHelper();

    /// <summary>
    /// Gets or sets the initializer.
    /// </summary>
    /// <value>The initializer.</value>
    public IPnSecurityClassSyncAttributeInitializer Initializer { get; set; } =
      new PnSecurityClassSyncAttributeInitializer();

    /// <summary>
    /// Gets called, when to-be-converted device items of a given type are present in the project.
    /// </summary>
    /// <param name="objectToConvert">The object to convert.</param>
    /// <param name="info">Information object about types and minimum versions.</param>
    /// <param name="support"><c>IConverterSupport</c> for interface support validation.</param>
    /// <param name="context"><c>IConverterContext</c> for mutli project conversion.</param>
    /// <returns>
    /// Returns false if conversion fails.
    /// </returns>
    public bool Convert(
      ICoreObject objectToConvert,
      IConvertInfo info,
      IConverterSupport support,
      IConverterContext context)
    {
      // All four arguments are required, although only objectToConvert is passed on.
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

      // Elements come from InitializerHelper, so replacing that helper also changes which elements
      // are visited. The collection is disposed after the loop.
      using (var logicalElements = InitializerHelper.GetLogicalElements(objectToConvert))
      {
        foreach (ICoreObject logicalObject in logicalElements)
        {
          // This type filter is repeated inside Initialize, which also checks the type-level sync
          // support flag.
          if (InitializerHelper.IsHeadModule(logicalObject) || InitializerHelper.IsInterfaceSubmodule(logicalObject))
          {
            Initializer.Initialize(logicalObject, InitializerHelper);
          }
        }
      }

      // Returns true even when no element received an attribute.
      return true;
    }

    /// <summary>
    /// Calls the convert.
    /// </summary>
    /// <param name="objectToConvert">The object to convert.</param>
    /// <returns>Returns true if the <c>objectToConvert</c> is an interface submodule or a headmodule</returns>
    /// <exception cref="System.ArgumentNullException">objectToConvert</exception>
    public bool Convert(ICoreObject objectToConvert)
    {
      // This overload handles a single object and does not visit its logical elements.
      if (objectToConvert == null)
      {
        throw new ArgumentNullException(nameof(objectToConvert));
      }

      // Returns true for an eligible object even when sync is unsupported and Initialize adds
      // nothing.
      if (InitializerHelper.IsHeadModule(objectToConvert) || InitializerHelper.IsInterfaceSubmodule(objectToConvert))
      {
        Initializer.Initialize(objectToConvert, InitializerHelper);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Call to clone a Dlc into a new working context.
    /// </summary>
    /// <param name="workingContext">The new working context.</param>
    /// <returns>A cloned instance of this Dlc.</returns>
    public override IDlc Clone(IWorkingContext workingContext)
    {
      // The clone starts with the default helper and initializer. Replacements set on this
      // instance are not carried over.
      IDlc newInstance = new PnSecurityClassConverterDlc();
      return newInstance.Attach(workingContext) ? newInstance : null;
    }
  }
}
