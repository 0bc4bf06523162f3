/*
 * Builds display texts for a trigger tag by joining the tag name held in a property adapter with
 * the trigger address from the configuration container, written as " [address]". AddService
 * registers one instance as a unit, replacement or prompt text provider, chosen by s_DebugSwitch.
 * The texts are rebuilt on every call, so they always show the current tag name and address.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Globalization;

  /// <summary>This class provides the expanded information for the trigger tag for the visu control.</summary>
  /// <seealso cref="IReplacementTextServiceProvider"/>
  /// <seealso cref="IUnitTextServiceProvider"/>
  /// <seealso cref="IPromptTextServiceProvider"/>
  internal sealed class TriggerTagAddressProvider : IReplacementTextServiceProvider, IUnitTextServiceProvider, IPromptTextServiceProvider
  {
    private readonly IPropertyAdapter m_TriggerTagAdapter;             // the adapter that refers to the trigger tag name
    private readonly ConfigurationContainer m_ConfigurationContainer;  // the configuration container

    /// <summary>
    /// Values 1, 2 and 3 pick the interface that AddService registers; with the initial 0, or any
    /// other value, nothing is registered.
    /// </summary>
    private static int s_DebugSwitch = 0;

    /// <summary>Constructor of <see cref="TriggerTagAddressProvider"/>.</summary>
    public TriggerTagAddressProvider(IPropertyAdapter triggerTagAdapter, ConfigurationContainer configurationContainer)
    {
      this.m_TriggerTagAdapter = triggerTagAdapter;
      this.m_ConfigurationContainer = configurationContainer;
    }

    /// <summary>Initialize and enabled this function by setting the <see cref="s_DebugSwitch"/>.</summary>
    internal static void AddService(IServiceContainer container, IPropertyAdapter triggerTagAdapter, ConfigurationContainer configurationContainer)
    {
      // Only one of the three interfaces is registered per call, even though the class implements
      // all of them.
      if (s_DebugSwitch == 1)
      {
        container.AddService(typeof(IUnitTextServiceProvider), new TriggerTagAddressProvider(triggerTagAdapter, configurationContainer));
      }
      else if (s_DebugSwitch == 2)
      {
        container.AddService(typeof(IReplacementTextServiceProvider), new TriggerTagAddressProvider(triggerTagAdapter, configurationContainer));
      }
      else if (s_DebugSwitch == 3)
      {
        container.AddService(typeof(IPromptTextServiceProvider), new TriggerTagAddressProvider(triggerTagAdapter, configurationContainer));
      }
    }

    /// <summary>
    /// The leading space lets the result be appended straight after the tag name; a null or empty
    /// address yields an empty string, so no brackets appear.
    /// </summary>
    private string GetAddressString()
    {
      string address = this.m_ConfigurationContainer.DeviceConfigurationTrigger.TriggerTagAddress;
      if (!String.IsNullOrEmpty(address))
      {
        return String.Format(" [{0}]", address);
      }

      return String.Empty;
    }

    object IReplacementTextServiceProvider.GetReplacementText(ITypeDescriptorContext typdeDescriptorContext, CultureInfo cultureInfo)
    {
      // A null property value gives null through the ?. operator, which string concatenation
      // treats as empty, so only the address part remains. For example, tag "Motor" with address
      // "A1" gives "Motor [A1]".
      return new MultiLanguageString(this.m_TriggerTagAdapter.PropertyValue?.ToString() + GetAddressString());
    }

    bool IReplacementTextServiceProvider.IsReplacementText(ITypeDescriptorContext typdeDescriptorContext)
    {
      // Returning true for any context makes the replacement text apply in every case.
      return true;
    }

    object IUnitTextServiceProvider.GetUnitText(ITypeDescriptorContext typdeDescriptorContext, CultureInfo cultureInfo)
    {
      // The unit text carries only the bracketed address, without the tag name.
      return new MultiLanguageString(GetAddressString());
    }

    bool IUnitTextServiceProvider.IsUnitAvailable(ITypeDescriptorContext typdeDescriptorContext)
    {
      return true;
    }

    object IPromptTextServiceProvider.GetPromptText(ITypeDescriptorContext typdeDescriptorContext, CultureInfo cultureInfo)
    {
      // The prompt shows the same tag name and address text as the replacement text.
      return new MultiLanguageString(this.m_TriggerTagAdapter.PropertyValue?.ToString() + GetAddressString());
    }

    bool IPromptTextServiceProvider.IsPromptText(ITypeDescriptorContext typdeDescriptorContext)
    {
      return true;
    }
  }
}
