/*
 * Base class for the client consumer property adapters. It keeps the consumer data the adapter
 * reads and writes, and forwards the property name to PropertyAdapterBase. It reports string as
 * the default property type, which adapters for numeric or boolean values override.
 */
using System;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI.PropertyAdapter;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    /// <summary>
    /// ConsumerPropertyAdapterBase
    /// </summary>
    public abstract class ConsumerPropertyAdapterBase : PropertyAdapterBase
    {
        /// <summary>
        /// ConsumerData
        /// </summary>
        protected IConsumerData ConsumerData { get; }

        /// <summary>
        /// Constructor ConsumerPropertyAdapterBase
        /// </summary>
        protected ConsumerPropertyAdapterBase(IConsumerData consumerData, string propertyName)
        : base(propertyName)
        {
            // No null check is made here, so a null consumer reaches the derived adapters.
            ConsumerData = consumerData;
        }

        /// <summary>
        /// PropertyType always of type string
        /// </summary>
        public override Type PropertyType => typeof(string);
    }
}
