/*
 * Gives typed access to MDD properties by wrapping an internal property set: names and raw string
 * values come from the wrapped IMddPropertiesInternal, and TypePropertyService turns a string into
 * the requested type.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
  internal class MddProperties : IMddProperties
  {
    #region Construction

    public MddProperties(IServices services, IMddPropertiesInternal properties)
    {
      m_Services = services ?? throw new ArgumentNullException(nameof(services));
      m_Properties = properties ?? throw new ArgumentNullException(nameof(properties));
    }

    #endregion

    #region IMddProperties Members

    public string ConfigObjectTypeName => m_Properties.ConfigObjectTypeName;
    public DlcVersion ConfigObjectTypeVersion => m_Properties.ConfigObjectTypeVersion;

    /// <summary>
    /// Evaluated again on each enumeration; order and any duplicates follow the wrapped list.
    /// </summary>
    public IEnumerable<string> PropertyNames => m_Properties.Properties.Select(p => p.Name);


    /// <summary>
    /// Rejects a null name before the lookup; otherwise the result and the value come straight from
    /// the wrapped set.
    /// </summary>
    public bool TryGetPropertyAsString(string propertyName, out string? propertyValueAsString)
    {
      if (propertyName == null)
      {
        throw new ArgumentNullException(nameof(propertyName));
      }

      return m_Properties.TryGetValue(propertyName, out propertyValueAsString);
    }

    /// <summary>
    /// For a missing name this returns false and propertyValue stays default without calling the
    /// converter; for a present name, the result and the value are whatever
    /// TryConvertPropertyStringValue gives.
    /// </summary>
    public bool TryGetProperty<T>(string propertyName, out T? propertyValue)
    { 
      propertyValue = default!;
      if (!TryGetPropertyAsString(propertyName, out string? propertyValueString))
        return false;

      return m_Services.TypePropertyService.TryConvertPropertyStringValue(propertyValueString!, out propertyValue);
    }


    /// <summary>
    /// A missing name and a failed conversion both yield defaultValue, so a caller cannot tell
    /// either from a stored value that equals the default.
    /// </summary>
    public T? GetPropertyOrDefault<T>(string propertyName, T? defaultValue = default)
    {
      return this.TryGetProperty(propertyName, out T? propertyValue) ? propertyValue : defaultValue;
    }


    #endregion

    #region Constructor Services

    internal interface IServices
    {
      ITypePropertyService TypePropertyService { get; }
    }

    #endregion


    private readonly IServices m_Services;
    private readonly IMddPropertiesInternal m_Properties;
  }
}
