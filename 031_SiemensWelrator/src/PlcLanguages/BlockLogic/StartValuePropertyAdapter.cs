/*
 * Exposes a member's start value as the published read-write attribute StartValue, forwarding
 * reads and most adapter members to the inner property adapter. A write rejects null with a
 * UserException and turns the value into a string, or into a constant's name when the value
 * resolves to a constant tag object. It then writes that string to the inner adapter and checks
 * the owning member's errors on its Value property; any error becomes a UserException naming the
 * value and the member. Classes lists the system and user constant classes only after
 * SetSupportedClasses has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class StartValuePropertyAdapter : 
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
    private readonly IPropertyAdapter m_PropertyAdapter;
    /// <summary>
    /// Null until SetTypeConverter is called; only IDataExchangeTypeConverter.TypeConverter returns
    /// it, while IPropertyAdapter.TypeConverter forwards the inner adapter's converter.
    /// </summary>
    private TypeConverter m_TypeConverter;
    /// <summary>
    /// Used only in the incompatibility message to name the member.
    /// </summary>
    private readonly string m_ExtendedNameOfMember;
    /// <summary>
    /// Every name this adapter reports is this fixed text, independent of the inner adapter's
    /// property name.
    /// </summary>
    private string m_PropertyName => "StartValue";

    private readonly IList<IClass> m_SupportedClasses = (IList<IClass>) new List<IClass>();
    private readonly IList<string> m_EomTypeNames = (IList<string>) new List<string>();

    internal StartValuePropertyAdapter(
      IPropertyAdapter propertyAdapter,
      string extendedNameOfMember)
    {
      this.m_PropertyAdapter = propertyAdapter ?? throw new ArgumentNullException(nameof (propertyAdapter));
      this.m_ExtendedNameOfMember = extendedNameOfMember;
    }

    bool IPropertyAdapter.Browsable => this.m_PropertyAdapter.Browsable;

    bool IPropertyAdapter.Enable => this.m_PropertyAdapter.Enable;

    string IPropertyAdapter.PropertyName => this.m_PropertyName;

    object IPropertyAdapter.PropertyOwner => this.m_PropertyAdapter.PropertyOwner;

    Type IPropertyAdapter.PropertyType => this.m_PropertyAdapter.PropertyType;

    object IPropertyAdapter.PropertyValue
    {
      get => this.m_PropertyAdapter.PropertyValue;
      set
      {
        // A non-null value is written as its ToString text, so an int 10 becomes "10".
        string stringValue = value != null ? value.ToString() : throw new UserException("FeedbackOpenness", "Openness_Fbk_MemberValueNull");
        // Replaces the text with the constant's Name when the value is an object of the constant
        // tag type, so assigning a constant named MaxCount stores "MaxCount".
        this.TryGetConstantNameFromOpennessBrowsableWrapper(value, ref stringValue);
        this.m_PropertyAdapter.PropertyValue = (object) stringValue;
        // The check has to follow the write because it reads the errors the owning member reports
        // for the value just set; this method does not restore the earlier value when the check
        // throws.
        this.CheckForErrorInStartValueOfMember(stringValue);
      }
    }

    bool IPropertyAdapter.ReadOnly => this.m_PropertyAdapter.ReadOnly;

    TypeConverter IPropertyAdapter.TypeConverter => this.m_PropertyAdapter.TypeConverter;

    object IPropertyAdapter.TypeEditor => this.m_PropertyAdapter.TypeEditor;

    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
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
      // Skips the null check, constant-name lookup and error check of the PropertyValue setter and
      // passes the raw value through.
      this.m_PropertyAdapter.SetValueWithoutCommand(value);
    }

    string IDynamicAttribute.DynamicAttributeNameWithPrefix => this.m_PropertyName;

    string IAttribute.Name => "StartValue";

    IPublicationProvider IAttributeReadAccess.ReadPublicationProvider => PublicationProvider.PublishedDataExchange;

    string IAttributePropertyAdapter.PropertyAdapterName => this.m_PropertyName;

    IPublicationProvider IAttributeWriteAccess.WritePublicationProvider => PublicationProvider.PublishedDataExchange;

    IEnumerable<Type> ISimpleTypes.SimpleTypes
    {
      get
      {
        // A new array of the 15 accepted types is built on each read.
        return (IEnumerable<Type>) new Type[15]
        {
          typeof (ushort),
          typeof (uint),
          typeof (ulong),
          typeof (string),
          typeof (float),
          typeof (sbyte),
          typeof (short),
          typeof (int),
          typeof (long),
          typeof (double),
          typeof (Decimal),
          typeof (DateTime),
          typeof (char),
          typeof (byte),
          typeof (bool)
        };
      }
    }

    IEnumerable<IClass> IClasses.Classes => (IEnumerable<IClass>) this.m_SupportedClasses;

    IEnumerable<string> IAttributeAmbiguous.EomTypeNames => (IEnumerable<string>) this.m_EomTypeNames;

    T IAttributeServiceProvider.GetService<T>()
    {
      return (object) this as T ?? throw new NotSupportedException(string.Format("Service '{0}' not supported.", (object) typeof (T)));
    }

    bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
    {
      // Exact, case-sensitive match on StartValue.
      return attributeName == this.m_PropertyName;
    }

    void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
    {
      this.m_TypeConverter = typeConverter;
    }

    void IDynamicAttributeAmbiguous.SetSupportedClasses(
      IAttributeProviderSupport attributeProviderSupport)
    {
      // Both lookups compare FullName exactly. A null AllClasses, or either class missing, throws
      // InvalidOperationException. If the first class is found and the second is missing, the
      // first one stays added.
      IEnumerable<IClass> allClasses = attributeProviderSupport.AllClasses;
      if (allClasses == null)
        throw new InvalidOperationException("IAttributeProviderSupport AllClasses is null");
      IClass class1 = allClasses.FirstOrDefault<IClass>((Func<IClass, bool>) (c => c.FullName.Equals("Siemens.Engineering.SW.Tags.PlcSystemConstant")));
      if (class1 == null)
        throw new InvalidOperationException("Could not find Siemens.Engineering.SW.Tags.PlcSystemConstant in IAttributeProviderSupport");
      this.m_SupportedClasses.Add(class1);
      IClass class2 = allClasses.FirstOrDefault<IClass>((Func<IClass, bool>) (c => c.FullName.Equals("Siemens.Engineering.SW.Tags.PlcUserConstant")));
      if (class2 == null)
        throw new InvalidOperationException("Could not find Siemens.Engineering.SW.Tags.PlcUserConstant in IAttributeProviderSupport");
      // Each call appends both classes again, so calling it twice leaves duplicates in Classes.
      this.m_SupportedClasses.Add(class2);
    }

    DataExchangeAttributeAccess IAttributeDataExchangeService.Access => DataExchangeAttributeAccess.ReadWrite;

    TypeConverter IDataExchangeTypeConverter.TypeConverter => this.m_TypeConverter;

    private void TryGetConstantNameFromOpennessBrowsableWrapper(
      object constantWrapperCandidate,
      ref string constantsName)
    {
      ICoreObject objectService = DlcExtensions.GetService<ICoreObject>(constantWrapperCandidate);
      // A candidate that yields no ICoreObject service, or whose object type differs, leaves
      // constantsName unchanged.
      if (objectService == null || objectService.GetObjectType().Id != WelratorConstantTagData.TypeId)
        return;
      constantsName = objectService.GetAttributeSet<ICoreAttributes>().Name;
    }

    private void CheckForErrorInStartValueOfMember(string stringValue)
    {
      // The owner must be an IMember that is also an IMemberBase, otherwise the casts throw
      // InvalidCastException.
      ICompileMessageCollection errors = ((IMemberBase) (IMember) ((IPropertyAdapter) this).PropertyOwner).GetErrors(MemberProperty.Value, true);
      // A null or empty error collection means the start value is accepted and nothing is thrown.
      if (errors == null || errors.Count <= 0)
        return;
      MultilingualText[] multilingualTextArray = new MultilingualText[errors[0].Parameters.Length];
      for (int index = 0; index < errors[0].Parameters.Length; ++index)
        multilingualTextArray[index] = (MultilingualText) errors[0].Parameters[index];
      // The message parameters are the written string and the member's extended name.
      throw new UserException("FeedbackOpenness", "Openness_Fbk_MemberValueNotCompatible", new MultilingualText[2]
      {
        (MultilingualText) stringValue,
        (MultilingualText) this.m_ExtendedNameOfMember
      });
    }
  }
}
