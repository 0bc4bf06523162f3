/*
 * Implements a property adapter for a password-style attribute whose displayed value is whatever
 * input last passed through ValidateValue. For the attribute "refPw", validation copies the input
 * into a read-only SecureString. It then asks the object's IBlockProtectionService whether that is
 * a valid password and reports BL_INVALID_PASSWORD through the error info when it is not. Writes
 * through PropertyValue are ignored, while direct writes go to the object through
 * IPropertyDirectAccess.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities.WorkingContext;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Security;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal class PropertyAdapterPwHelper : PropertyAdapterCommon, IPropertyAdapter, IServiceProvider,
    IPropertyValidateValue
  {
    #region Fields

    private readonly Type m_Type;
    /// <summary>
    /// Starts empty and changes only in ValidateValue, so an input that fails validation is still
    /// stored and shown as the value.
    /// </summary>
    private string m_Value = string.Empty;

    #endregion

    #region Constructors

    public PropertyAdapterPwHelper(ICoreObject coreObject, string name, Type type, bool readOnly)
      : base(coreObject, name, readOnly)
    {
      m_Type = type;
    }

    #endregion

    #region IPropertyAdapter Members

    public void SetValueWithoutCommand(object value)
    {
      IPropertyDirectAccess propertyDirectAccess = (IPropertyDirectAccess)IECPLObject;
      if (propertyDirectAccess != null)
      {
        propertyDirectAccess.SetValueWithoutCommand(AttributeName, value);
      }


    }

    public bool ReadOnly
    {
      get
      {
        // Equivalent to AttributeReadOnly || InstanceReadOnly.
        return AttributeReadOnly ? AttributeReadOnly : InstanceReadOnly;
      }
    }

    public object TypeEditor
    {
      get
      {
        return null;
      }
    }

    public object PropertyValue
    {
      get
      {
        return m_Value;
      }
      set
      {
      }
    }

    public TypeConverter TypeConverter
    {
      get
      {
        return null;
      }
    }

    public object PropertyOwner
    {
      get
      {
        return CoreObject;
      }
    }

    public Type PropertyType
    {
      get
      {
        return m_Type;
      }
    }

    public bool Browsable
    {
      get
      {
        return true;
      }
    }

    public string PropertyName
    {
      get
      {
        return AttributeName;
      }
    }

    public bool Enable
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Hides the base GetService with new, so callers holding the base type reach the base version
    /// instead.
    /// </summary>
    public new object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }
      if (serviceType == typeof(IPropertyValidateValue))
      {
        return this;
      }
      return null;
    }

    #endregion

    // check if password attribute
    public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      // Other attribute names pass without touching errorInfo.
      if (AttributeName == "refPw")
      {
        if (inputValue == null)
        {
          throw new ArgumentNullException("inputValue");
        }

        // Stored before the check, so the value is kept even when validation fails.
        m_Value = inputValue.ToString();

        IBlockProtectionService blockProtectionService = (IBlockProtectionService)((ILanguageServiceProvider)IecplUtilities.GetIECPLObject(this.CoreObject)).GetLanguageService(typeof(IBlockProtectionService));
        // The SecureString is disposed as soon as the check returns, on both the valid and the
        // invalid path.
        using (SecureString password = ConvertToSecureString(m_Value))
        {
          if (!blockProtectionService.IsPasswordValid(password))
          {
            SetErrorInfo(errorInfo, "BL_INVALID_PASSWORD");
            return false;
          }
        }

        SetErrorInfo(errorInfo, ErrorState.Ok);
      }

      return true;
    }

    /// <summary>
    /// The caller owns the result and must dispose it. MakeReadOnly blocks further changes, and an
    /// empty string gives an empty SecureString.
    /// </summary>
    private static SecureString ConvertToSecureString(string password)
    {
      SecureString pwd = new SecureString();
      foreach (char c in password)
      {
        pwd.AppendChar(c);
      }
      pwd.MakeReadOnly();
      return pwd;
    }
  }
}
