/*
 * Shows, read-only, whether an OB of a fixed number exists in a given PLC. The value is recomputed
 * from the OB configuration service on every read. The adapter subscribes to the block service's
 * block-added and block-deleted events for that PLC, and either event raises OnValueChanged. The
 * subscription cookies are kept so that UnregisterEvents can cancel the subscriptions, which means
 * registering and unregistering must alternate. CreateOBAdapter registers on this property by its
 * name, OBExists.
 */
using System;
using System.ComponentModel;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters;

using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
  public class OBExistsAdapter : PropertyAdapterBase
  {
    private IOBConfigurationService m_OBConfigurationService;
    private int m_OBNumber;
    private IRSECoreObject m_PlcCoreObject;
    private IRSEIecplFacade m_RseIecplFacade;
    private IRseBlockService m_RseBlockService;

    /// <summary>
    /// These hold the tokens returned by the block service. They are null while the adapter is not
    /// registered.
    /// </summary>
    private ICookie m_AddedCookie;
    private ICookie m_DeletedCookie;

    internal OBExistsAdapter(int obNumber, IRSECoreObject plcCoreObject, IPropertyContainer container, IServiceProvider serviceProvider, IRSEIecplFacade rseIecplFacade)
        : base(container, serviceProvider)
    {
      m_OBNumber = obNumber;
      m_PlcCoreObject = plcCoreObject;
      m_RseIecplFacade = rseIecplFacade;
      m_OBConfigurationService = (IOBConfigurationService)(serviceProvider.GetService(typeof(IOBConfigurationService)));
      m_RseBlockService = (IRseBlockService)(serviceProvider.GetService(typeof(IRseBlockService)));
    }

    public override string PropertyName
    {
      get { return "OBExists"; }
    }

    public override Type PropertyType
    {
      get { return typeof(Boolean); }
    }

    /// <summary>
    /// Writes are ignored. The value comes only from the PLC's blocks.
    /// </summary>
    public override void SetValueWithoutCommand(object value)
    {
    }

    protected override object InternPropertyValue()
    {
      return m_OBConfigurationService.ExistsOB(m_OBNumber, m_PlcCoreObject, m_RseIecplFacade);
    }

    public override Boolean Enable
    {
      get
      {
        // Always disabled, so the state cannot be edited here.
        return false;
      }
    }

    public override TypeConverter TypeConverter
    {
      get { return new RSEBooleanConverter(); }
    }

    public override Boolean ValidateValue(object inputValue, IErrorInfo errorInfo)
    {
      return ValidateInputTypeIsConvertable(inputValue, TypeConverter, errorInfo);
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      // A new delegate is created on each registration. The returned cookie, not the delegate, is
      // what later cancels the subscription.
      m_AddedCookie = m_RseBlockService.RegisterForBlockAddedEvents(m_PlcCoreObject, new EventHandler(OBBlockAddedEventHandler));
      m_DeletedCookie = m_RseBlockService.RegisterForBlockDeletedEvents(m_PlcCoreObject, new EventHandler(OBBlockDeletedEventHandler));
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      m_RseBlockService.UnRegisterFromBlockAddedEvents(m_AddedCookie);
      // Cleared so that a stale cookie is not passed to the service again by a second
      // UnregisterEvents.
      m_AddedCookie = null;
      m_RseBlockService.UnRegisterFromBlockDeletedEvents(m_DeletedCookie);
      m_DeletedCookie = null;
    }

    private void OBBlockAddedEventHandler(object sender, EventArgs args)
    {
      // The handler does not filter by block or OB number. Any notification for this PLC raises
      // OnValueChanged, and ExistsOB then gives the current answer.
      OnValueChanged();
    }

    private void OBBlockDeletedEventHandler(object sender, EventArgs args)
    {
      OnValueChanged();
    }
  }
}
