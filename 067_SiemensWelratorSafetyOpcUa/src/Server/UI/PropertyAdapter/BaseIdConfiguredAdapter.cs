/*
 * Binds the configured BaseId of one provider to an editable field. Reads show the provider's
 * BaseId as text, and writes are sent as a command on the CPU. An observer registered on the
 * provider calls FirePropertyChange until disposal removes it.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
  /// <summary>
  /// Property adapter for writing and reading the BaseId.
  /// When no provider is given it returns a default value.
  /// </summary>
  public class BaseIdConfiguredAdapter : ProviderPropertyAdapterBase
  {
    private readonly IFOpcUaProvider m_Provider;
    private readonly ICommandProcessor m_CommandProcessor;
    private readonly IFCpu m_FCpu;
    private IPropertyObserver m_Observer;

    public BaseIdConfiguredAdapter(IProviderData providerData, IFCpu fCpu, ICommandProcessor commandProcessor,
      IPropertyObserver observer, IPropertyValidateValue valueValidator)
      : base(providerData, "SafetyBaseIDConfigured")
    {
      ReadOnly = false;
      // The provider is looked up on the given CPU and may be null; reads then return
      // DefaultValue.
      m_Provider = GetProvider(fCpu);
      m_CommandProcessor = commandProcessor;
      m_FCpu = fCpu;
      m_Observer = observer ?? throw new ArgumentNullException(nameof(observer));
      // FirePropertyChange is registered here and removed in OnDisposeManagedResources, so the two
      // calls must stay paired.
      m_Observer.Observe(m_Provider, FirePropertyChange);
      ValueValidator = valueValidator;

    }

    protected override object GetPropertyValue()
    {
      if (m_Provider == null)
        return DefaultValue;

      return m_Provider.BaseId.ToString();
    }

    protected override void SetPropertyValue(object value)
    {
      var guidIsNil = false;
      // The entry "0" is shorthand for the nil GUID; it is replaced by the GUID text and marked
      // with guidIsNil.
      if ((value?.ToString() == "0"))
      {
        value = "00000000-0000-0000-0000-000000000000";
        guidIsNil = true;
      }
      // Text that does not parse as a GUID is ignored, with no error and no command.
      if (Guid.TryParse(value?.ToString(), out Guid providerId))
      {
        // If the provider already holds the nil GUID, the command leaves the value unchanged. The
        // change is then raised by hand so bound views read the property again.
        var triggerPropertyValueAgain = guidIsNil && m_Provider != null && m_Provider.BaseId.ToString() == value.ToString();

        ServerCommander.SetBaseId(m_CommandProcessor, m_FCpu, m_Provider?.UaNodeId, providerId);

        if (triggerPropertyValueAgain)
        {
          FirePropertyChange(this, null);
        }
      }
    }

    /// <summary>
    /// Unregisters the callback before disposing the observer, then drops it so a second call does
    /// nothing.
    /// </summary>
    public override void OnDisposeManagedResources()
    {
      m_Observer?.EndObserve(FirePropertyChange);
      m_Observer?.Dispose();
      m_Observer = null;
    }
  }
}
