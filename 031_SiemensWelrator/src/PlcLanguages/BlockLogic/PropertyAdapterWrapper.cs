/*
 * Wraps an existing property adapter so it can be published as a read-write data-exchange
 * attribute under an external name, forwarding most adapter members and service lookups to the
 * inner adapter. Reads can be remapped. When hiding is enabled, an inner value equal to the hidden
 * default key is reported as its paired value, and a null value is reported as an empty string.
 * Writes reach the inner adapter unchanged. The type converter is copied from the inner adapter at
 * construction, and SetTypeConverter can later replace it; both TypeConverter members then return
 * the new one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class PropertyAdapterWrapper : 
    IPropertyAdapter,
    IServiceProvider,
    IDynamicAttributeAmbiguous,
    IDynamicAttribute,
    IAttributeSimple,
    IAttributePropertyAdapter,
    IAttribute,
    IAttributeReadAccess,
    IAttributeWriteAccess,
    ISimpleTypes,
    IAttributeServiceProvider,
    IAttributeAmbiguous,
    ITypes,
    IClasses,
    IAttributeDataExchangeService,
    IAttributeService,
    IDataExchangeTypeConverter
  {
    private string m_EOMAttributeName;
    private readonly IPropertyAdapter m_PropertyAdapter;
    private IEnumerable<Type> m_SimpleType;
    private TypeConverter m_TypeConverter;
    /// <summary>
    /// Key is the inner value to hide and Value is what readers get instead; it is consulted only
    /// while m_HideDefaultValue is true.
    /// </summary>
    private KeyValuePair<object, object> m_HiddenDefaultValue;
    private bool m_HideDefaultValue;
    /// <summary>
    /// Nothing in this class adds to this list or to m_EomTypeNames, so Classes and EomTypeNames
    /// stay empty.
    /// </summary>
    private readonly IList<IClass> m_SupportedClasses = (IList<IClass>) new List<IClass>();
    private readonly IList<string> m_EomTypeNames = (IList<string>) new List<string>();

    internal PropertyAdapterWrapper(
      IPropertyAdapter propertyAdapter,
      string externalName,
      IEnumerable<Type> supportedTypes,
      bool hideDefaultValue,
      KeyValuePair<object, object> hiddenDefaultValue)
    {
      this.m_EOMAttributeName = externalName;
      this.m_PropertyAdapter = propertyAdapter ?? throw new ArgumentNullException(nameof (propertyAdapter));
      this.m_TypeConverter = this.m_PropertyAdapter.TypeConverter;
      // Stored as given and returned by SimpleTypes; a null argument is not replaced.
      this.m_SimpleType = supportedTypes;
      this.m_HideDefaultValue = hideDefaultValue;
      this.m_HiddenDefaultValue = hiddenDefaultValue;
    }

    bool IPropertyAdapter.Browsable => this.m_PropertyAdapter.Browsable;

    bool IPropertyAdapter.Enable => this.m_PropertyAdapter.Enable;

    string IPropertyAdapter.PropertyName => this.m_PropertyAdapter.PropertyName;

    object IPropertyAdapter.PropertyOwner => this.m_PropertyAdapter.PropertyOwner;

    Type IPropertyAdapter.PropertyType => this.m_PropertyAdapter.PropertyType;

    object IPropertyAdapter.PropertyValue
    {
      get
      {
        // Example: with hiddenDefaultValue (0, "") and an inner value of 0 the getter returns "";
        // an inner value of 5 falls through and is returned as 5.
        if (this.m_HideDefaultValue)
        {
          object propertyValue = this.m_PropertyAdapter.PropertyValue;
          // Compares by value, so a boxed value type equal to the hidden default is replaced.
          if (object.Equals(propertyValue, this.m_HiddenDefaultValue.Key))
            return this.m_HiddenDefaultValue.Value;
        }
        object propertyValue1 = this.m_PropertyAdapter.PropertyValue;
        // The inner value is read a second time here, and null is reported as string.Empty.
        return propertyValue1 == null ? (object) string.Empty : propertyValue1;
      }
      // The setter does not map a replacement value back to its key, so writing the shown
      // replacement stores it as is.
      set => this.m_PropertyAdapter.PropertyValue = value;
    }

    bool IPropertyAdapter.ReadOnly => this.m_PropertyAdapter.ReadOnly;

    TypeConverter IPropertyAdapter.TypeConverter => this.m_TypeConverter;

    object IPropertyAdapter.TypeEditor => this.m_PropertyAdapter.TypeEditor;

    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
      // Subscribing throws NotSupportedException while unsubscribing does nothing, so changes
      // cannot be observed through this wrapper.
      add => throw new NotSupportedException();
      remove
      {
      }
    }

    object IServiceProvider.GetService(Type serviceType)
    {
      return ((IServiceProvider) this.m_PropertyAdapter).GetService(serviceType);
    }

    void IPropertyAdapter.SetValueWithoutCommand(object value)
    {
      this.m_PropertyAdapter.SetValueWithoutCommand(value);
    }

    string IDynamicAttribute.DynamicAttributeNameWithPrefix
    {
      get => this.m_EOMAttributeName;
    }

    string IAttribute.Name => this.m_EOMAttributeName;

    IPublicationProvider IAttributeReadAccess.ReadPublicationProvider
    {
      get => PublicationProvider.PublishedDataExchange;
    }

    string IAttributePropertyAdapter.PropertyAdapterName => this.m_EOMAttributeName;

    IPublicationProvider IAttributeWriteAccess.WritePublicationProvider
    {
      get => PublicationProvider.PublishedDataExchange;
    }

    IEnumerable<Type> ISimpleTypes.SimpleTypes => this.m_SimpleType;

    IEnumerable<IClass> IClasses.Classes => (IEnumerable<IClass>) this.m_SupportedClasses;

    IEnumerable<string> IAttributeAmbiguous.EomTypeNames => (IEnumerable<string>) this.m_EomTypeNames;

    T IAttributeServiceProvider.GetService<T>()
    {
      // Returns this wrapper for any interface it implements and throws NotSupportedException
      // otherwise, whereas IServiceProvider.GetService asks the inner adapter.
      return (object) this as T ?? throw new NotSupportedException(string.Format("Service '{0}' not supported.", (object) typeof (T)));
    }

    bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
    {
      // Case-sensitive ordinal comparison against the external name; a null name matches only when
      // the external name is also null.
      return attributeName == this.m_EOMAttributeName;
    }

    void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
    {
      this.m_TypeConverter = typeConverter;
    }

    DataExchangeAttributeAccess IAttributeDataExchangeService.Access => DataExchangeAttributeAccess.ReadWrite;

    public TypeConverter TypeConverter => this.m_TypeConverter;

    void IDynamicAttributeAmbiguous.SetSupportedClasses(
      IAttributeProviderSupport attributeProviderSupport)
    {
    }
  }
}
