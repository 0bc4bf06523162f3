using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Property Adapter exposing the header version as a Version
  /// </summary>
  internal class PropertyAdapterHeaderVersionAsVersion : PropertyAdapterStringAttribute
  {
    /// <summary>
    /// Every override compares PropertyName with this name to decide whether to convert.
    /// </summary>
    private const string c_PropertyName = "HeaderVersion";

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="coreObject">CoreObject</param>
    /// <param name="attributeSetType">AttributeSet from which the property is to be accessed on the CoreObject</param>
    /// <param name="attribute">Attribute name</param>
    /// <param name="accessPrefix">Access Prefix</param>
    /// <param name="readOnly">Property is ReadOnly</param>
    /// <param name="dynamicReadOnlyState">Dynamic setting of the read only state</param>
    public PropertyAdapterHeaderVersionAsVersion(ICoreObject coreObject, Type attributeSetType, string attribute,
      string accessPrefix, bool readOnly, IDynamicReadOnlyState dynamicReadOnlyState = null)
      : base(coreObject, attributeSetType, attribute, accessPrefix, readOnly, dynamicReadOnlyState)
    {
    }

    public override object PropertyValue
    {
      get
      {
        if (IsDeleted)
        {
          return null;
        }

        if (PropertyName == c_PropertyName)
        {
          // An unsupported object reports new Version(), which is 0.0, without reading the
          // attribute.
          if (!IsSupported(IECPLObject))
          {
            return new Version();
          }
          // Calls this class's GetPropertyValue override, which already returns a Version.
          return GetPropertyValue(PropertyName);
        }
        return base.PropertyValue;
      }
      set
      {
        if (PropertyName == c_PropertyName)
        {
          // A value that is not a Version becomes null. Outside Openness mode null stays null, and
          // in Openness mode it is written as an empty string.
          var versionValue = value as Version;

          CommandProcessorExtension.ExecuteSetPropertyCommand(((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext),
            this, GetHeaderVersion(versionValue));
        }
        else
        {
          base.PropertyValue = value;
        }
      }
    }
    public override TypeConverter TypeConverter
    {
      get
      {
        if (PropertyName == c_PropertyName)
        {
          return TypeDescriptor.GetConverter(typeof(Version));
        }
        return base.TypeConverter;
      }
    }

    public override Type PropertyType
    {
      get
      {
        if (PropertyName == c_PropertyName)
        {
          return typeof(Version);
        }
        return base.PropertyType;
      }
    }

    public override bool IsDefaultValue
    {
      get
      {
        if (PropertyName == c_PropertyName)
        {
          // The default is exactly 0.1. For example, a stored "0.1" is the default, but a stored
          // "0.1.0" parses with Build 0 and is not.
          return (Version)PropertyValue == new Version(0, 1);
        }
        return base.IsDefaultValue;
      }
    }

    protected override object GetPropertyValue(string accessName)
    {
      object result = base.GetPropertyValue(accessName);
      if (PropertyName == c_PropertyName)
      {
        // Outside Openness mode the stored string must parse as a Version. In Openness mode an
        // empty or null string becomes 0.0.0.0.
        result = GetHeaderVersion((string)result);
      }
      return result;
    }

    public override void SetValueWithoutCommand(object value)
    {
      if (PropertyName == c_PropertyName)
      {
        // A null value is ignored for the header version.
        if (value != null)
        {
          base.SetValueWithoutCommand(GetHeaderVersion(value as Version));
        }
      }
      else
      {
        base.SetValueWithoutCommand(value);
      }
    }

    public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      if (PropertyName == c_PropertyName)
      {
        var headerVersion = inputValue as Version;
        if (headerVersion != null)
        {
          // Input that is not a Version is validated unchanged by the base class.
          return base.ValidateValue(GetHeaderVersion(headerVersion), typeContext, cultureInfo, errorInfo);
        }
      }
      return base.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
    }

    #region Version

    private string GetHeaderVersion(Version version)
    {
      var versionString = version?.ToString();
      if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
      {
        if (version != null && !version.ToString().Equals("0.0.0.0"))
        {
          CheckHeaderVersion(version);
        }
        else
        {
          versionString = String.Empty;
        }
      }
      else
      {
        CheckHeaderVersion(version);
      }
      return versionString;
    }

    private Version GetHeaderVersion(string version)
    {
      Version returnValue = null;
      if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
      {
        if (String.IsNullOrEmpty(version))
        {
          returnValue = new Version("0.0.0.0");
        }
        else
        {
          returnValue = new Version(version);
        }
      }
      else
      {
        returnValue = new Version(version);
      }

      return returnValue;
    }

    private static void CheckHeaderVersion(Version version)
    {
      if (version != null)
      {
        if (version.Build != -1 || version.Revision != -1)
        {
          throw new UserException("FeedbackOpenness", "Opns_Fbk_VersionOnlyMajorAndMinorAllowed", new MultilingualText[] { c_PropertyName, version.ToString() });
        }
      }
    }

    #endregion
  }
}
