/*
 * Read-only property adapter that derives a display value from the block rather than storing one.
 * "BlockDetails" yields the block's absolute name. "UIType" yields the block type text, prefixed
 * with "Safety " for fail-safe objects. Any other attribute name yields null. Core object,
 * attribute name and change events come from PropertyAdapterCommon. Validation and compile checks
 * always succeed, and assigning PropertyValue throws.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Meta.Types;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Exceptions;
using Siemens.Automation.DomainModel.Instances;
using Siemens.Automation.DomainServices.Interfaces.CommandHandling;
using Siemens.Automation.Domainservices.Interfaces.Online;
using Siemens.Automation.Domainservices.Online.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Context;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.StaticHelper;
using Siemens.Welrator.Lang.PLInternal.UtilitiesPort;
using Siemens.Automation.DomainModel.Block;
using Siemens.Automation.DomainModel.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal sealed class PropertyAdapterDetails :
          PropertyAdapterCommon,
          IPropertyValidateValue, IPropertyAdapterExtend
  {
    private readonly Type m_Type;
    /// <summary>
    /// Default prefix. IsAccessValid accepts only a prefix that compares exactly equal to it.
    /// </summary>
    private string m_AccessPrefix = "PlcLanguages.BlockLogic.Block";

    public PropertyAdapterDetails(ICoreObject coreObject, string name, Type type)
      : base(coreObject, name, false)
    {
      this.m_Type = type;
    }

    #region IPropertyAdapter Members

    /// <summary>
    /// Writes straight to the IECPL object through IPropertyDirectAccess. This ignores ReadOnly,
    /// which is always true here.
    /// </summary>
    public void SetValueWithoutCommand(object value)
    {
      ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(AttributeName, value);
    }

    public bool ReadOnly
    {
      get { return true; }
    }

    public object TypeEditor
    { get { return null; } }

    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
    public object PropertyValue
    {
      get
      {
        object value = null;
        // A deleted object yields null before the attribute name is looked at.
        if (IsDeleted)
        {
          return null;
        }
        switch (AttributeName)
        {
          case "BlockDetails":
            value = IecplUtilities.GetAbsoluteName(IECPLObject);
            break;
          case "UIType":
            // Safety UDT special, icons need to be set on each (root-)object
            if (CoreObject.GetAttributeSet<IFailSafe>().IsFailSafe)
            {
              // For a fail-safe object the text is "Safety " followed by the same block type text
              // the else branch returns.
              value = "Safety " + InternalUtilities.AsString(IECPLObject.Blocktype);
            }
            else
            {
              value = InternalUtilities.AsString(IECPLObject.Blocktype);
            }
            break;
          default:
            break;
        }
        return value;
      }
      // Values can be set only through SetValueWithoutCommand.
      set { throw new NotImplementedException("PropertyValue Set is not supported"); }
    }

    public TypeConverter TypeConverter
    { get { return null; } }

    public object PropertyOwner
    {
      get { return CoreObject; }
    }

    public Type PropertyType
    {
      get { return this.m_Type; }
    }

    public bool Browsable
    {
      get { return true; }
    }

    public string PropertyName
    {
      get { return AttributeName; }
    }

    public bool Enable
    {
      get
      {
        return true;
      }
    }

    #endregion

    #region IServiceProvider Members

    /// <summary>
    /// Returns this adapter for IPropertyAdapter and IPropertyValidateValue only. Every other
    /// service type, including IPropertyAdapterExtend, yields null.
    /// </summary>
    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }
      else if (serviceType == typeof(IPropertyValidateValue))
      {
        return this;
      }

      return null;
    }

    #endregion

    #region IValidationAdapter Members

    /// <summary>
    /// Accepts every input and leaves errorInfo untouched.
    /// </summary>
    public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
      IErrorInfo errorInfo)
    {
      // so far not used
      return true;
    }

    #endregion

    /// <summary>
    /// With no arguments, listeners receive StructureChangedUpdateArgs.
    /// </summary>
    public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
    {
      CommonFirePropertyChangedEvent(eventArgs ?? StructureChangedUpdateArgs);
    }

    #region IPropertyAdapterExtend Members

    public MultiLanguageString Caption
    {
      get
      {
        // A new empty caption is built on each read.
        return new MultiLanguageString("");
      }
    }

    [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.IndexOf(System.String)")]
    public bool IsAccessValid(string accessPrefix)
    {
      // String.CompareTo uses current-culture rules, and a null argument never matches.
      return this.m_AccessPrefix.CompareTo(accessPrefix) == 0;
    }

    public string AccessPrefix
    {
      get
      {
        return this.m_AccessPrefix;
      }
      set
      {
        this.m_AccessPrefix = value;
      }
    }

    /// <summary>
    /// Always succeeds and reports no message.
    /// </summary>
    public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
    {
      messageCell = null;
      return true;
    }

    #endregion

  }
}
