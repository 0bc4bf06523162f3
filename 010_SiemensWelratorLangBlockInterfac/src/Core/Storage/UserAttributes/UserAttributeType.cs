/*
 * Immutable description of a user attribute type, made of a name, a default value and an optional
 * list of supported values; a null or empty list accepts any value, otherwise the lowercased input
 * must appear in the list.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.UserAttributes;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.UserAttributes
{
  internal sealed class UserAttributeType : IUserAttributeType
  {
    private readonly string m_Name;
    private readonly string m_DefaultValue;
    private readonly IList<string> m_SupportedValues;

    internal UserAttributeType(string name, string defaultValue, IList<string> supportedValues)
    {
      this.m_Name = name;
      this.m_DefaultValue = defaultValue;
      this.m_SupportedValues = supportedValues;
    }

    /// <summary>
    /// The input is lowercased before the lookup, so it matches only entries stored in lowercase;
    /// for example "ON" matches a stored "on" but not a stored "On".
    /// </summary>
    internal bool IsValidValue(string attributeValue) => this.m_SupportedValues == null || this.m_SupportedValues.Count <= 0 || this.m_SupportedValues.Contains(attributeValue.ToLowerInvariant());

    /// <inheritdoc cref="IUserAttributeType.DefaultValue"/>
    public string DefaultValue => this.m_DefaultValue;

    /// <inheritdoc cref="IUserAttributeType.Name"/>
    public string Name => this.m_Name;

    /// <inheritdoc cref="IUserAttributeType.SupportedValues"/>
    public IList<string> SupportedValues => this.m_SupportedValues;
  }
}
