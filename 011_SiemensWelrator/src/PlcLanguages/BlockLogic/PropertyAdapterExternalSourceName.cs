/*
 * Adapts the name of an external source core object for property editing. Reads of the value
 * always report an empty string, edits go through the command processor's set-property command,
 * and SetValueWithoutCommand writes the name straight into the core attributes. Before a name is
 * accepted, ValidateValue trims it and asks a validator built on a name service made from the
 * source's controller target; a failed check becomes an error state with a resource-based
 * description. The adapter is also its own type converter, trimming string input, and GetService
 * hands it out for IPropertyAdapter and IPropertyValidateValue.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource;
using Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// Provides a property adapter for the name of an external source in model.
  /// </summary>
  /// <remarks>
  /// May be used for all external source core objects which do not 
  /// need a special behavior and a specific name generation.
  /// </remarks>
  internal sealed class PropertyAdapterExternalSourceName : PropertyAdapterCommonBase, IPropertyAdapter, IServiceProvider, IPropertyValidateValue
  {
    #region Properties

    // Event handler for property changed event
    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
    /// <summary>
    /// The external source whose name is validated and written; set once in the constructor and
    /// never replaced.
    /// </summary>
    private readonly ICoreObject m_CoreObject;
    /// <summary>
    /// Created once per adapter, so every validation uses the controller target found at
    /// construction time.
    /// </summary>
    private readonly ExternalSourceNameValidator m_NameValidator; 
    #endregion

    /// <summary>
    /// The controller target is looked up first because the name service, and so the validator, is
    /// built from it.
    /// </summary>
    public PropertyAdapterExternalSourceName(INameService nameService, ICoreObject externalSource) 
      : base()
    {
      m_CoreObject = externalSource;
      // get controller target
      ICoreObject controllerTarget = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetControllerTarget(externalSource);
      // Create a name service with limitation to the current controller target
      var service = new ExternalSourceNameService(controllerTarget, nameService);
      m_NameValidator = new ExternalSourceNameValidator(service);
    }
  
    #region Implement IPropertyAdapter

    Boolean IPropertyAdapter.Browsable
    {
      get { return true; }
    }

    Boolean IPropertyAdapter.Enable
    {
      get { return true; }
    }

    Boolean IPropertyAdapter.ReadOnly
    {
      get { return false; }
    }

    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
      add
      {
        // A handler already in the invocation list is not added again, so subscribing the same
        // delegate twice still raises it only once.
        if (m_PropertyChangedEvent == null || Array.IndexOf(m_PropertyChangedEvent.GetInvocationList(), value) < 0)
          m_PropertyChangedEvent += value;
      }
      remove
      {
        if (m_PropertyChangedEvent != null)
          m_PropertyChangedEvent -= value;
      }
    }

    String IPropertyAdapter.PropertyName
    {
      get { return string.Empty; }
    }

    Object IPropertyAdapter.PropertyOwner
    {
      get { return null; }
    }

    Type IPropertyAdapter.PropertyType
    {
      get { return typeof(string); }
    }

    Object IPropertyAdapter.PropertyValue
    {
      // Always empty, whatever the current name is.
      get { return string.Empty; }
      set
      {
        // The value goes to the command processor with this adapter rather than being written
        // here; a non-string value is passed on as null.
        var commandProcessor = CoreExtensions.GetCommonService<ICommandProcessor>(m_CoreObject);
        commandProcessor.ExecuteSetPropertyCommand(this, value as string, null);
      }
    }

    void IPropertyAdapter.SetValueWithoutCommand(Object value)
    {
      // Direct cast: a non-string value throws InvalidCastException, while null sets the name to
      // null.
      m_CoreObject.GetCoreAttributes().Name = (String)value;
    }

    TypeConverter IPropertyAdapter.TypeConverter
    {
      // Returning this works because the class is a TypeConverter through its base, as the
      // ConvertFrom and CanConvertFrom overrides below show.
      get { return this; }
    }

    Object IPropertyAdapter.TypeEditor
    {
      get { return TypeDescriptor.GetEditor(((IPropertyAdapter)this).PropertyType, typeof(UITypeEditor)); }
    }
    #endregion

    #region Implement IServiceProvider

    /// <summary>
    /// Only IPropertyAdapter and IPropertyValidateValue are served; any other type gives null.
    /// </summary>
    Object IServiceProvider.GetService(Type serviceType)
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

    #region IPropertyValidateValue
    /// <summary>
    /// Non-string input returns false without setting an error. The unchanged-name check runs
    /// before trimming, so with the current name "Src1" the input "Src1" returns true at once,
    /// while " Src1 " is trimmed to "Src1" and then sent to the validator.
    /// </summary>
    public Boolean ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      // Reset error info
      SetErrorInfo(errorInfo, ErrorState.None, null);

      var newName = inputValue as string;
      if (newName == null)
      {
        return false;
      }
      ICoreAttributes coreAttributes = m_CoreObject.GetCoreAttributes();
      if (coreAttributes.Name == newName)
      {
        // Nothing to do
        return true;
      }
      newName = newName.Trim();

      // Perform validation
      ExternalSourceValidationResult existingExternalSourceName = m_NameValidator.Validate(newName);

      if (existingExternalSourceName != ExternalSourceValidationResult.Successful)
      {
        // The error text is built from the specific validation result, so each failure kind gets
        // its own description.
        string errorDescription = ExternalSourceResourceManager.CreateErrorDescription(BlockLogicResource.FeedbackResource, existingExternalSourceName);
        SetErrorInfo(errorInfo, ErrorState.Error, errorDescription);
        return false;
      }
      return true;
    }
    #endregion

    #region Implement TypeConverter
    public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
    {
      var stringValue = value as string;
      if (stringValue != null)
      {
        // Surrounding spaces are dropped, so "  A  " becomes "A".
        return stringValue.Trim();
      }
      // Null and every non-string value end here.
      throw new ArgumentException("Convert type is not supported", "value");
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string);
    } 
    #endregion
  }
}
