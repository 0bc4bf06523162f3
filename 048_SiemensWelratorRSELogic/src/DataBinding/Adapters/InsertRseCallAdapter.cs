/*
 * Binds the per-OB setting that decides whether an RSE call is inserted into an OB of a fixed
 * number. When inserting is allowed, a read asks the OB configuration service for the effective
 * state, given the pending insert and delete lists and the CPU, and a write passes the new flag to
 * the service. When inserting is not allowed, a read returns an empty string, a write does nothing
 * and the property is disabled. Editing is enabled only for an OB that exists or is planned for
 * creation. Validation runs the service's insert-call rule check on the converted value.
 */
using System;
using System.ComponentModel;
using System.IO;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;

using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Services;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
  public class InsertRseCallAdapter : InstancePropertyAdapterBase
  {
    private IOBConfigurationService m_OBConfigurationService;
    private int m_OBNumber;
    /// <summary>
    /// Fixed at construction. It gates reading, writing and Enable.
    /// </summary>
    private Boolean m_IsInsertRseCallAllowed;

    internal InsertRseCallAdapter(IRseInstanceData instanceData, IPropertyContainer container, int obNumber, Boolean isInsertRseCallAllowed)
      : base(instanceData, container)
    {
      m_OBNumber = obNumber;
      m_IsInsertRseCallAllowed = isInsertRseCallAllowed;
      m_OBConfigurationService = (IOBConfigurationService)(InstanceData.GetService(typeof(IOBConfigurationService)));
    }

    public override string PropertyName
    {
      get { return "InsertRSECallInOB"; }
    }

    public override Type PropertyType
    {
      get { return typeof(Boolean); }
    }

    public override void SetValueWithoutCommand(object value)
    {
      if (m_IsInsertRseCallAllowed)
      {
        // The flag goes straight to the service with no change to OBsToCreate, unlike the coupled
        // update in CreateOBAdapter.
        m_OBConfigurationService.SetInsertRSECall(m_OBNumber, (Boolean)value, InstanceData);
      }
    }

    protected override object InternPropertyValue()
    {
      Object isCallInserted;

      if (m_IsInsertRseCallAllowed)
      {
        isCallInserted = m_OBConfigurationService.GetInsertRSECall(m_OBNumber, SettingsProxy.OBNumbersToDeleteRSECall, SettingsProxy.OBNumbersToInsertRSECall, InstanceData.CpuCoreObject);
      }
      else
      {
        // A string is returned here instead of a Boolean, so anything that consumes this value
        // must handle both types.
        isCallInserted = String.Empty;
      }

      return isCallInserted;
    }

    public override Boolean Enable
    {
      get
      {
        Boolean result;

        if (base.Enable)
        {
          if (m_IsInsertRseCallAllowed)
          {
            Boolean existsOB = m_OBConfigurationService.ExistsOB(m_OBNumber, InstanceData.CpuCoreObject, InstanceData);
            // Enable depends on both the CPU's blocks and the planned list, which is why
            // OBsToCreateChanged is also registered in RegisterEvents.
            Boolean obsToCreateContains = SettingsProxy.OBsToCreate.Contains(m_OBNumber);

            // Example: an OB that is absent and not planned gives false. An OB that is absent but
            // in OBsToCreate gives true, so the call can be set before the OB is created.
            if (!existsOB && !obsToCreateContains)
            {
              result = false;
            }
            else
            {
              result = true;
            }
          }
          else
          {
            result = false;
          }
        }
        else
        {
          result = false;
        }

        return result;
      }
    }

    public override Boolean ReadOnly
    {
      get
      {
        return !Enable;
      }
    }

    public override TypeConverter TypeConverter
    {
      get { return new RSEBooleanConverter(); }
    }

    protected override MultiLanguageString GetUndoDescription()
    {
      // Get Undodescription for this command
      return new MultiLanguageString("UndoDesciption_InsertRseCall", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
    }

    public override Boolean ValidateValue(object inputValue, IErrorInfo errorInfo)
    {
      if (errorInfo == null)
      {
        // Checked before anything else, so a null errorInfo throws even for valid input.
        throw new ArgumentNullException("errorInfo");
      }

      Boolean result;

      if (ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo))
      {
        // ConvertFrom is reached only after ValidateInputTypeIsConvertable has passed, so
        // unconvertible input never gets here.
        Boolean value = (Boolean)TypeConverter.ConvertFrom(inputValue);

        // The rule check receives errorInfo and the OB numbers the PLC supports. The Boolean
        // returned to the caller is set on the next line, separately from this call.
        m_OBConfigurationService.IsInsertRSECallInOBRuleViolated(m_OBNumber, value, InstanceData, InstanceData.ReadPlcSupportedObNumbers(), errorInfo);

        result = true;
      }
      else
      {
        result = false;
      }

      return result;
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();

      RegisterEvents(SettingsProxyHandler.OBNumbersToInsertRSECallChanged);
      RegisterEvents(SettingsProxyHandler.OBNumbersToDeleteRSECallChanged);

      RegisterEventsOnVisualitation(SettingsProxyHandler.OBNumbersToInsertRSECallChanged);
      RegisterEventsOnVisualitation(SettingsProxyHandler.OBNumbersToDeleteRSECallChanged);
      RegisterEventsOnVisualitation(SettingsProxyHandler.OBsToCreateChanged);
      // All three lists are registered for both value and visualization. UnregisterEvents removes
      // the same six registrations.
      RegisterEvents(SettingsProxyHandler.OBsToCreateChanged);
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();

      UnregisterEvents(SettingsProxyHandler.OBNumbersToInsertRSECallChanged);
      UnregisterEvents(SettingsProxyHandler.OBNumbersToDeleteRSECallChanged);

      UnregisterEventsOnVisualitation(SettingsProxyHandler.OBNumbersToInsertRSECallChanged);
      UnregisterEventsOnVisualitation(SettingsProxyHandler.OBNumbersToDeleteRSECallChanged);
      UnregisterEventsOnVisualitation(SettingsProxyHandler.OBsToCreateChanged);
      UnregisterEvents(SettingsProxyHandler.OBsToCreateChanged);
    }
  }
}
