/*
 * Builds UI property adapters for one consumer. The constructor fills a table mapping each
 * property name to a delegate that creates the matching adapter. BuildPropertyAdapter looks up a
 * name and invokes its delegate with the consumer data, F-CPU and command processor held by the
 * factory. The helper methods create a new observer, validator or converter on each call, so no
 * two adapters share one; the adapters shown dispose their observer when released. Property names
 * are the table keys, and a name not in the table fails on lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;
using Siemens.Welrator.Safety.OpcUa.Client.UI.Converters;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// PropertyAdapterFactory concrete class
    /// </summary>
    public class PropertyAdapterFactory
    {
        /// <summary>
        /// ConsumerData
        /// </summary>
        private IConsumerData ConsumerData { get; set; }

        /// <summary>
        /// FCpu
        /// </summary>
        public IFCpu FCpu { get; private set; }

        /// <summary>
        /// Command Processor
        /// </summary>
        public ICommandProcessor CommandProcessor { get; private set; }

        /// <summary>
        /// Adapter Table
        /// </summary>
        private IDictionary<string, System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>> AdapterTable { get; set; } =
        new Dictionary<string, System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>>();

        /// <summary>
        /// Constructor PropertyAdapterFactory
        /// </summary>
        public PropertyAdapterFactory(IConsumerData consumerData, IFCpu fCpu, ICommandProcessor commandProcessor)
        {
            // Null arguments raise InvalidOperationException, not ArgumentNullException, so
            // callers catching the latter will not see these.
            ConsumerData = consumerData ?? throw new InvalidOperationException("consumerData");
            FCpu = fCpu ?? throw new InvalidOperationException("fCpu");
            CommandProcessor = commandProcessor ?? throw new InvalidOperationException("commandProcessor");

            // The delegate parameters receive the factory's stored values at build time. The name
            // adapter gets an observer on the consumer's Name attribute and a validator bound to
            // this factory's F-CPU and consumer.
            AdapterTable.Add("ConsumerIdbName", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new ConsumerIdbNameAdapter(t, c, p, CreateNamePropertyObserver(), CreateConsumerIdbNameValidator())));

            // Table keys follow the Safety… property names, while observers use
            // IUaSafetyConsumerUaData member names, so the key and the watched attribute differ in
            // spelling.
            AdapterTable.Add("SafetyProviderIDConfigured", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new ProviderIdConfiguredAdapter(t, c, p, CreatePropertyObserver(typeof(IUaSafetyConsumerUaData), nameof(IUaSafetyConsumerUaData.ProviderId)), CreateNumericValidator())));

            AdapterTable.Add("SafetyBaseIDConfigured", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new BaseIdConfiguredAdapter(t, c, p, CreatePropertyObserver(typeof(IUaSafetyConsumerUaData), nameof(IUaSafetyConsumerUaData.BaseId)), CreateBaseIdValidator())));

            AdapterTable.Add("SafetyConsumerIDConfigured", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new ConsumerIdConfiguredAdapter(t, c, p, CreatePropertyObserver(typeof(IUaSafetyConsumerUaData), nameof(IUaSafetyConsumerUaData.ConsumerId)), CreateNumericValidator())));

            AdapterTable.Add("SafetyProviderLevel", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new ProviderLevelAdapter(t, c, p, CreatePropertyObserver(typeof(IUaSafetyConsumerUaData), nameof(IUaSafetyConsumerUaData.ProviderLevel)), CreateProviderLevelValidator())));

            // The structure signature adapters, like the implemented-flag adapters below, receive
            // only the consumer data, with no observer, validator or command processor.
            AdapterTable.Add("SafetyStructureSignature", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new StructureSignatureAdapter(t)));

            AdapterTable.Add("SafetyStructureSignatureVersion", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new StructureSignatureVersionAdapter(t)));

            AdapterTable.Add("SafetyStructureIdentifier", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new StructureIdentifierAdapter(t)));

            // The timeout validator accepts only whole multiples of 1000.
            AdapterTable.Add("SafetyConsumerTimeout", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new ConsumerTimeoutAdapter(t, c, p, CreatePropertyObserver(typeof(IUaSafetyConsumerUaData), nameof(IUaSafetyConsumerUaData.ConsumerTimeout)), CreateConsumerTimeoutValidator())));

            AdapterTable.Add("SafetyOperatorAckNecessary", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new OperatorAckNecessaryAdapter(t, c, p, CreatePropertyObserver(typeof(IUaSafetyConsumerUaData), nameof(IUaSafetyConsumerUaData.OperatorAckNecessary)))));

            // This adapter takes a type converter instead of a validator, and its property type is
            // UInt16 rather than string.
            AdapterTable.Add("SafetyErrorIntervalLimit", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new ErrorIntervalLimitAdapter(t, c, p, CreatePropertyObserver(typeof(IUaSafetyConsumerUaData), nameof(IUaSafetyConsumerUaData.ErrorIntervalLimit)), CreateErrorIntervalLimitConverter())));

            AdapterTable.Add("SafetyClientImplemented", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new ClientImplementedAdapter(t)));

            AdapterTable.Add("SafetyPubSubImplemented", new System.Func<IConsumerData, IFCpu, ICommandProcessor, IPropertyAdapter>((t, c, p) => new PubSubImplementedAdapter(t)));
        }

        /// <summary>
        /// Build a new PropertyAdapter
        /// </summary>
        /// <param name="propertyName"></param>
        public IPropertyAdapter BuildPropertyAdapter(string propertyName)
        {
            // A new adapter is created on every call, even for a name built before. An unknown
            // name throws KeyNotFoundException from the dictionary indexer.
            return AdapterTable[propertyName].Invoke(ConsumerData, FCpu, CommandProcessor);
        }

        private IPropertyValidateValue CreateNumericValidator()
        {
            // The validator is given the full UInt32 range, from 0 to 4294967295, as its bounds.
            return new NumericValidator(UInt32.MinValue, UInt32.MaxValue);
        }

        private TypeConverter CreateErrorIntervalLimitConverter()
        {
            return new ErrorIntervalLimitConverter();
        }

        private static IPropertyValidateValue CreateBaseIdValidator()
        {
            return new GuidValidator();
        }

        /// <summary>
        /// Creates a new instance of <see cref="ConsumerIdbNameValidator"/>.
        /// </summary>
        public IPropertyValidateValue CreateConsumerIdbNameValidator()
        {
            return new ConsumerIdbNameValidator(FCpu, ConsumerData);
        }

        /// <summary>
        /// Creates a new instance of <see cref="ConsumerTimeoutValidator"/>.
        /// </summary>
        public IPropertyValidateValue CreateConsumerTimeoutValidator()
        {
            return new ConsumerTimeoutValidator();
        }

        /// <summary>
        /// Creates a new instance of <see cref="ProviderLevelValidator"/>.
        /// </summary>
        public IPropertyValidateValue CreateProviderLevelValidator()
        {
            return new ProviderLevelValidator();
        }

        /// <summary>
        /// Creates a new instance of <see cref="PropertyObserver"/> for Name.
        /// </summary>
        public IPropertyObserver CreateNamePropertyObserver()
        {
            return new PropertyObserver(FOpcUaConsumer.Attribute_Name);
        }

        /// <summary>
        /// Creates a new instance of <see cref="PropertyObserver"/> for property of consumer data.
        /// </summary>
        /// <param name="propertyName">Name attribute of FOpcUaConsumer (SafetyConsumerIDConfigured etc.)</param>
        public IPropertyObserver CreatePropertyObserver(string propertyName)
        {
            // Unlike the two-argument overload used by the table, this prefixes the name with the
            // full name of ISafetyOverOpcUaConsumerDataExpando. For example,
            // "SafetyConsumerTimeout" becomes that full type name followed by
            // ".SafetyConsumerTimeout".
            return new PropertyObserver(GetConsumerPropertyName(propertyName));
        }

        private string GetConsumerPropertyName(string shortPropertyName)
        {
            return typeof(ISafetyOverOpcUaConsumerDataExpando).FullName + "." + shortPropertyName;
        }

        /// <summary>
        /// Creates a new instance of <see cref="PropertyObserver"/> for attribute sets of consumer data.
        /// </summary>
        /// <remarks>
        /// <paramref name="attributeSet"/> and <paramref name="shortPropertyName"/> must be observable attribute of consumer.
        /// </remarks>
        public IPropertyObserver CreatePropertyObserver(Type attributeSet, string shortPropertyName)
        {
            // The observed path is the attribute set's full type name, a dot, and the member name.
            // A null attributeSet throws when FullName is read.
            return new PropertyObserver(attributeSet.FullName + "." + shortPropertyName);
        }
    }
}
