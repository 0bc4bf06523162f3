/*
 * Maps each property name on the safety provider page to a function that builds its adapter. The
 * constructor fills the table once per factory. BuildPropertyAdapter looks up a name and invokes
 * the stored function with the provider data, CPU and command processor captured at construction.
 * So every adapter from one factory shares those three objects.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI.PropertyAdapter
{
  public class PropertyAdapterFactory
  {
    /// <summary>
    /// The lambda parameters t, c and p receive the provider data, CPU and command processor in
    /// that order; most adapters use only t.
    /// </summary>
    private IDictionary<string, Func<IProviderData, IFCpu, ICommandProcessor, IPropertyAdapter>> AdapterTable { get; set; } =
      new Dictionary<string, Func<IProviderData, IFCpu, ICommandProcessor, IPropertyAdapter>>();

    public PropertyAdapterFactory(IProviderData providerData, IFCpu fCpu, ICommandProcessor commandProcessor)
    {
      ProviderData = providerData;
      // A null CPU or command processor is rejected with InvalidOperationException, while the
      // provider data may be null.
      FCpu = fCpu ?? throw new InvalidOperationException(nameof(fCpu));
      CommandProcessor = commandProcessor ?? throw new InvalidOperationException(nameof(commandProcessor));

      AdapterTable.Add("ProviderIdbName", (t, c, p) => new ProviderIdbNameAdapter(t, c));

      AdapterTable.Add("SafetyData", (t, c, p) => new SafetyDataAdapter(t));
      AdapterTable.Add("InputSignals", (t, c, p) => new InputSignalsAdapter(t));
      AdapterTable.Add("NonSafetyData", (t, c, p) => new NonSafetyDataAdapter(t));
      AdapterTable.Add("OutputSignals", (t, c, p) => new OutputSignalsAdapter(t));

      AdapterTable.Add("SafetyProviderID", (t, c, p) => new SafetyProviderIdAdapter(t));
      AdapterTable.Add("SafetyBaseID", (t, c, p) => new SafetyBaseIdAdapter(t));
      // Each configured adapter gets its own new observer for the named model property and a
      // validator, so no observer is shared between adapters.
      AdapterTable.Add("SafetyProviderIDConfigured", (t, c, p) =>
        new ProviderIdConfiguredAdapter(t, c, p, CreatePropertyObserver("Siemens.Simatic.Safety.Model.IUaSafetyProviderUaData.ProviderId"),
          CreateNumericValidator()));
      AdapterTable.Add("SafetyBaseIDConfigured", (t, c, p) => new BaseIdConfiguredAdapter(t,
        c, p, CreatePropertyObserver("Siemens.Simatic.Safety.Model.IUaSafetyProviderUaData.BaseId"), CreateBaseIdValidator()));
      AdapterTable.Add("SafetyProviderLevel", (t, c, p) => new ProviderLevelAdapter(t));
      AdapterTable.Add("SafetyStructureSignature", (t, c, p) => new StructureSignatureAdapter(t));
      AdapterTable.Add("SafetyStructureSignatureVersion", (t, c, p) => new StructureSignatureVersionAdapter(t));
      AdapterTable.Add("SafetyStructureIdentifier", (t, c, p) => new StructureIdentifierAdapter(t));
      AdapterTable.Add("SafetyProviderDelay", (t, c, p) => new ProviderDelayAdapter(t));

      AdapterTable.Add("SafetyServerImplemented", (t, c, p) => new ServerImplementedAdapter(t));
      AdapterTable.Add("SafetyPubSubImplemented", (t, c, p) => new PubSubImplementedAdapter(t));
    }

    private IPropertyValidateValue CreateNumericValidator()
    {
      // The bounds are the full uint range, 0 to 4294967295.
      return new NumericValidator(uint.MinValue, uint.MaxValue);
    }
    private static IPropertyValidateValue CreateBaseIdValidator()
    {
      return new GuidValidator();
    }
    private IPropertyObserver CreatePropertyObserver(string propertyName)
    {
      return new PropertyObserver(propertyName);
    }

    /// <summary>
    /// Each call creates a new adapter; a name not in the table throws KeyNotFoundException.
    /// </summary>
    public IPropertyAdapter BuildPropertyAdapter(string propertyName)
    {
      return AdapterTable[propertyName].Invoke(ProviderData, FCpu, CommandProcessor);
    }

    private IProviderData ProviderData { get; }
    private IFCpu FCpu { get; }
    private ICommandProcessor CommandProcessor { get; }
  }
}
