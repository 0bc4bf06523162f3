using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
  /// <summary>
  ///   Provides functionality regarding core atttribute handling.
  /// </summary>
  public interface ICoreExtensionCoreAttributeFacade
  {
    /// <summary>
    /// Gets the core attributes.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <returns>Core Attributes</returns>
    ICoreAttributes GetCoreAttributes(ICoreObject coreObject);

    /// <summary>
    ///   Tries to get a typed attrubute set.  
    /// </summary>
    /// <typeparam name="TAttributeSet">Type of the attribute set</typeparam>
    /// <param name="coreObject">core object</param>
    /// <returns>typed attribute set or <c>null</c>.</returns>
    TAttributeSet TryGetAttributeSet<TAttributeSet>(ICoreObject coreObject) where TAttributeSet : class;

    /// <summary>
    ///   Gets the expando attribbutes.
    /// </summary>
    /// <param name="coreObject">core object</param>
    /// <returns>Core Expando Attributes or <c>null</c> if not available</returns>
    IGenericAttributeSet GetExpandoAttributes(ICoreObject coreObject);

    /// <summary>
    ///   Gets the expando attribute value.
    /// </summary>
    /// <typeparam name="T">Type of the value</typeparam>
    /// <param name="coreObject">core object</param>
    /// <param name="attributeName">Name of the attribute</param>
    /// <returns>
    ///   The expando attribute value
    /// </returns>
    /// <exception cref="System.Exception">attributes not found</exception>  
    T GetExpandoAttribute<T>(ICoreObject coreObject, string attributeName);

    /// <summary>
    ///   Gets the expando attribute value.
    /// </summary>
    /// <typeparam name="T">Type of the value</typeparam>
    /// <param name="coreObject">core object</param>
    /// <param name="attributeName">Name of the attribute</param>
    /// <param name="defaultValue">value to return if attribute doesn't exist</param>
    /// <returns>
    ///   The expando attribute value, if not found the default 
    ///   value is returned (no exception)
    /// </returns>
    /// <exception cref="System.Exception">attributes not found</exception>     
    T GetExpandoAttribute<T>(ICoreObject coreObject, string attributeName, T defaultValue);

    /// <summary>
    /// Gets the attribute.
    /// </summary>
    /// <typeparam name="T">Type of the value</typeparam>
    /// <param name="genericAttributes">The generic attributes.</param>
    /// <param name="attributeName">Name of the attribute (not delivered -> <c>defaultValue</c> returned)</param>
    /// <param name="defaultValue">value to return if attribute doesn't exist</param>
    /// <returns>attribute value (otherwise, <c>defaultValue</c>)</returns>
    T GetAttribute<T>(IGenericAttributeSet genericAttributes, string attributeName, T defaultValue = default);

    /// <summary>
    ///   Sets the expando attribute value.
    /// </summary>
    /// <param name="coreObject">core object</param>
    /// <param name="attributeName">Name of the attribute</param>
    /// <param name="value">value to set</param>
    /// <exception cref="System.Exception">attribute set not found</exception>
    void SetExpandoAttribute(ICoreObject coreObject, string attributeName, object value);

    /// <summary>
    ///   Gets the expando link attributes.
    /// </summary>
    /// <param name="coreObject">core object</param>
    /// <returns>Core Expando Link Attributes or <c>null</c> if not available</returns>
    IGenericAttributeSet GetExpandoLinkAttributes(ICoreObject coreObject);

    /// <summary>
    ///   Gets the expando link.
    /// </summary>
    /// <param name="coreObject">core object</param>
    /// <param name="attributeName">Name of the attribute</param>
    /// <returns>
    ///   Corresponding core object
    /// </returns>
    ICoreObject GetExpandoLink(ICoreObject coreObject, string attributeName);

    /// <summary>
    ///   Sets the expando link.
    /// </summary>
    /// <param name="coreObject">core object</param>
    /// <param name="attributeName">Name of the attribute</param>
    /// <param name="value">core object to link</param>
    /// <exception cref="System.Exception">attribute set not found</exception>
    void SetExpandoLink(ICoreObject coreObject, string attributeName, ICoreObject value);

    /// <summary>
    /// Retreives list of attributes. Attributes must be inherit from T type. 
    /// </summary>
    /// <typeparam name="T">Type of attribute.</typeparam>
    /// <param name="genericAttributes">generic attributes</param>
    /// <returns>List of key valkey where key is attribute name and value is attribue valuee pairs.</returns>
    IEnumerable<KeyValuePair<string, T>> EnumerateData<T>(IGenericAttributeSet genericAttributes) where T : class;
    /// <summary>
    /// Gets xml content from CoreXmlBlob.
    /// </summary>
    /// <param name="blob">The BLOB.</param>
    /// <returns>xml content as string (empty when any failure)</returns>
    /// <exception cref="PlcLanguages.Utilities.Core.CoreObjectExtensionException">content could not be get from Blob!</exception>
    string GetXmlContent(CoreXmlBlob blob);

    /// <summary>
    /// Gets the content as hex-string.
    /// </summary>
    /// <param name="blob">The BLOB.</param>
    /// <returns>The BLOB content as hex-string (empty when any failure)</returns>
    /// <exception cref="PlcLanguages.Utilities.Core.CoreObjectExtensionException">Content could not be get from Blob!</exception>
    string GetContentAsHexString(CoreBlob blob);
  }
}
