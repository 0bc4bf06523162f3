/*
 * Drives the checkbox that schedules an OB of a fixed number for creation in the CPU, and keeps
 * that OB's RSE call setting in step with the choice. Planned OBs are held in the settings proxy's
 * OBsToCreate list. A write works out the new insert-call flag from three inputs: the old list
 * membership, the requested value and the current insert-call state. It then updates the list, and
 * pushes the flag to the OB configuration service only when the flag changed and inserting is
 * allowed. The box reads as checked only for a planned OB that does not exist yet, and it is
 * disabled once the OB exists.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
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
  public class CreateOBAdapter : InstancePropertyAdapterBase
  {
    private IOBConfigurationService m_OBConfigurationService;
    private int m_OBNumber;
    /// <summary>
    /// Fixed at construction. When it is false, the insert-call flag is still computed but never
    /// written.
    /// </summary>
    private Boolean m_IsInsertRseCallAllowed;

    internal CreateOBAdapter(IRseInstanceData instanceData, IPropertyContainer container, int obNumber, Boolean isInsertRseCallAllowed)
      : base(instanceData, container)
    {
      m_OBNumber = obNumber;
      m_IsInsertRseCallAllowed = isInsertRseCallAllowed;
      m_OBConfigurationService = (IOBConfigurationService)(InstanceData.GetService(typeof(IOBConfigurationService)));
    }

    public override string PropertyName
    {
      get { return "CreateOB"; }
    }

    public override Type PropertyType
    {
      get { return typeof(Boolean); }
    }

    public override void SetValueWithoutCommand(object value)
    {
      Boolean callHasChanged = false;
      Boolean newOBToCreateValue = (Boolean)value;

      // This is the membership before the write, compared with the requested value to tell adding,
      // removing and keeping apart.
      Boolean currentOBToCreateValue = SettingsProxy.OBsToCreate.Contains(m_OBNumber);
      // This is the effective insert-call state as the service derives it from the pending delete
      // and insert lists and the CPU object.
      Boolean newinsertRseCallinOB = m_OBConfigurationService.GetInsertRSECall(m_OBNumber, SettingsProxy.OBNumbersToDeleteRSECall, SettingsProxy.OBNumbersToInsertRSECall, InstanceData.CpuCoreObject);

      // The eight branches have this net effect. A true request always ends with the call
      // inserted. Unchecking a planned OB always ends with it not inserted. A false request for an
      // OB that was not planned flips the current state. callHasChanged is set in every case
      // except the two that reassign nothing. Example: the OB is not planned, the user checks it
      // and the call is off. The flag becomes true, the OB is added, and SetInsertRSECall(number,
      // true) runs.
      if (!currentOBToCreateValue && !newOBToCreateValue && !newinsertRseCallinOB)
      {
        newinsertRseCallinOB = true;
        callHasChanged = true;
      }
      else if (!currentOBToCreateValue && !newOBToCreateValue && newinsertRseCallinOB)
      {
        newinsertRseCallinOB = false;
        callHasChanged = true;
      }
      else if (!currentOBToCreateValue && newOBToCreateValue && !newinsertRseCallinOB)
      {
        newinsertRseCallinOB = true;
        callHasChanged = true;
      }
      else if (!currentOBToCreateValue && newOBToCreateValue && newinsertRseCallinOB)
      {
        /// should be always true here
        // o.k.
      }
      else if (currentOBToCreateValue && !newOBToCreateValue && !newinsertRseCallinOB)
      {
        // This case is marked as changed even though the flag was already false, so false is
        // written again when inserting is allowed.
        newinsertRseCallinOB = false;
        callHasChanged = true;
      }
      else if (currentOBToCreateValue && !newOBToCreateValue && newinsertRseCallinOB)
      {
        newinsertRseCallinOB = false;
        callHasChanged = true;
      }
      else if (currentOBToCreateValue && newOBToCreateValue && !newinsertRseCallinOB)
      {
        newinsertRseCallinOB = true;
        callHasChanged = true;
      }
      else if (currentOBToCreateValue && newOBToCreateValue && newinsertRseCallinOB)
      {
        /// should be false here, becaues PropertyAdapter call Enable will be false if OB exists.
        /// o.k.
      }

      currentOBToCreateValue = newOBToCreateValue;
      // The list is updated before the insert call is written. It is updated even when
      // callHasChanged is false.
      UpdateOBList(m_OBNumber, currentOBToCreateValue);

      // A flag computed without permission is discarded, but the OBsToCreate list has already
      // changed at this point.
      if (callHasChanged && m_IsInsertRseCallAllowed)
      {
        m_OBConfigurationService.SetInsertRSECall(m_OBNumber, newinsertRseCallinOB, InstanceData);
      }
    }

    protected override object InternPropertyValue()
    {
      // This is true only for a planned OB that is not yet in the CPU. An existing OB reads as
      // unchecked even if its number is still in OBsToCreate.
      return (!m_OBConfigurationService.ExistsOB(m_OBNumber, InstanceData.CpuCoreObject, InstanceData) && SettingsProxy.OBsToCreate.Contains(m_OBNumber));
    }

    public override Boolean Enable
    {
      get
      {
        // ExistsOB is queried on every read, so Enable follows the CPU's current blocks and is not
        // cached.
        return base.Enable                                                   // Use PropertyCommand.CanExecute
          && !m_OBConfigurationService.ExistsOB(m_OBNumber, InstanceData.CpuCoreObject, InstanceData);   // OB with number does not exist in Cpu
      }
    }

    /// <summary>
    /// Determines whether the value of the GUI element can be edited by the user.
    /// </summary>
    public override Boolean ReadOnly
    {
      get
      {
        // Tied to Enable, so once the OB exists the box is read-only as well as disabled.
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
      return new MultiLanguageString("UndoDesciption_CreateOB", Path.GetFileNameWithoutExtension(typeof(RseBusinessLogic).Assembly.CodeBase), Siemens.Welrator.Rse.Logic.__res.General.ResourceManager.BaseName);
    }

    public override Boolean ValidateValue(object inputValue, IErrorInfo errorInfo)
    {
      // Only checks that RSEBooleanConverter can convert the input. No OB rule is checked here.
      return ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo);
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();

      // Both the value and its visualization are registered against the proxy's OBsToCreateChanged
      // notification.
      RegisterEvents(SettingsProxyHandler.OBsToCreateChanged);
      RegisterEventsOnVisualitation(SettingsProxyHandler.OBsToCreateChanged);

      // The OBExists property is optional in the container. When it is present, this adapter also
      // registers on its changes through RegisterEventsOnVisualitation, because Enable depends on
      // whether the OB exists.
      if (this.Container.Properties.Contains("OBExists"))
      {
        RegisterEventsOnVisualitation(this.Container["OBExists"]);
      }
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();

      UnregisterEvents(SettingsProxyHandler.OBsToCreateChanged);
      UnregisterEventsOnVisualitation(SettingsProxyHandler.OBsToCreateChanged);

      // This is the same Contains test as in RegisterEvents, so registrations and unregistrations
      // stay paired as long as the container's properties do not change in between.
      if (this.Container.Properties.Contains("OBExists"))
      {
        UnregisterEventsOnVisualitation(this.Container["OBExists"]);
      }
    }

    private void UpdateOBList(Int32 obNumber, bool add)
    {
      // The list from the proxy is edited and then handed to ReplaceOBsToCreate every time, even
      // when nothing was added or removed.
      List<int> obList = SettingsProxy.OBsToCreate;

      if (add)
      {
        // The guard keeps each number in the list at most once. Removal likewise runs only when
        // the number is present.
        if (!obList.Contains(obNumber))
        {
          obList.Add(obNumber);
        }
      }
      else if (obList.Contains(obNumber))
      {
        obList.Remove(obNumber);
      }

      SettingsProxy.ReplaceOBsToCreate(obList);
    }
  }
}
