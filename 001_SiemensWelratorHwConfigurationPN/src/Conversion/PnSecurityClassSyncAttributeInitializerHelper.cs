using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnSecurityClass;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion
{
  /// <summary>
  /// Helper class used to implement PN security class synchronization attributes initialization.
  /// </summary>
  public class PnSecurityClassSyncAttributeInitializerHelper : IPnSecurityClassSyncAttributeInitializerHelper
  {
    /// <summary>
    /// Gets the attribute value represented by the given name from the given CoreObject.
    /// </summary>
    /// <typeparam name="T">Type of the required attribute</typeparam>
    /// <param name="objectToConvert">The object to modify attribute on</param>
    /// <param name="attributeName">Name of the attribute</param>
    /// <returns>Returns the value of the attribute with the given name.</returns>
    public T GetAttributeValue<T>(ICoreObject objectToConvert, string attributeName)
    {
      if (objectToConvert == null)
      {
        throw new ArgumentNullException(nameof(objectToConvert));
      }

      // This reads the type-level attribute through the meta service, not the value on the object.
      // A missing attribute yields default(T), so for bool it yields false.
      return ((IHwcnBasicsFacade)objectToConvert.LoadHwcnBasicsFacadeDlc()).HwcnMetaService.GetTypeAttribute<T>(objectToConvert, attributeName, default(T));
    }

    /// <summary>
    /// Checks whether the given <see cref="ICoreObject"/> is the head module or not.
    /// </summary>
    /// <param name="objectToConvert">The object to check.</param>
    /// <returns><c>True</c> when the <paramref name="objectToConvert"/> is the head module, <c>false</c> when not.</returns>
    public bool IsHeadModule(ICoreObject objectToConvert)
    {
      if (objectToConvert == null)
      {
        throw new ArgumentNullException(nameof(objectToConvert));
      }

      return DeviceItemType.IsHeadmodule(objectToConvert);
    }

    /// <summary>
    /// Checks whether the given <see cref="ICoreObject"/> is interface submodule or not.
    /// </summary>
    /// <param name="objectToConvert">The object to check.</param>
    /// <returns><c>True</c> when the <paramref name="objectToConvert"/> is interface submodule, <c>false</c> when not.</returns>
    public bool IsInterfaceSubmodule(ICoreObject objectToConvert)
    {
      if (objectToConvert == null)
      {
        throw new ArgumentNullException(nameof(objectToConvert));
      }

      return DeviceItemType.IsInterfaceSubmodule(objectToConvert);
    }

    /// <summary>
    /// Gets access to logical elements of <see cref="ICoreObject"/>.
    /// </summary>
    /// <param name="objectToConvert">The object to check.</param>
    /// <returns><see cref="ICoreObjectCollection"/> containing logical elements.</returns>
    public ICoreObjectCollection GetLogicalElements(ICoreObject objectToConvert)
    {
      if (objectToConvert == null)
      {
        throw new ArgumentNullException(nameof(objectToConvert));
      }

      // IncludeSlaveObjects also returns linked slave objects. The returned collection is
      // disposable, and callers wrap it in using.
      return objectToConvert.GetLinkedObjects(
        HWObjectData.LogicalElements,
        GetLinkedObjectsFlags.IncludeSlaveObjects);
    }

    /// <summary>
    /// Adds the given attribute to the given <see cref="ICoreObject"/>.
    /// </summary>
    /// <param name="objectToConvert">The core object to add attribute to.</param>
    /// <param name="attributeName">The name of an attribute to be added.</param>
    public void AddAttribute(ICoreObject objectToConvert, string attributeName)
    {
      if (objectToConvert == null)
      {
        throw new ArgumentNullException(nameof(objectToConvert));
      }

      // The out type is not used. This call only checks whether the attribute already exists.
      object attributeType;
      var accCode = CoreAttributeAccess.GetAttribute
        (objectToConvert, attributeName, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", out attributeType);
      // The attribute is added only when it is absent, so running conversion again leaves an
      // existing attribute and its value untouched.
      if (accCode == CoreAttributeAccess.AccessCode.AttributeNotFound)
      {
        // The attribute is added as a bool in the persistent expando data.
        CoreAttributeAccess.AddAttribute<bool>(objectToConvert, attributeName, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", true, false);
      }
    }
  }
}
