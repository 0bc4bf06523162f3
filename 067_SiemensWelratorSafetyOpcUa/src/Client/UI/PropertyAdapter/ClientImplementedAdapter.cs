/*
 * Shows the consumer's ClientImplemented value as text under the ClientImplemented key; when there
 * is no consumer data, or the text form is empty, it returns DefaultValue instead.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.PropertyAdapter
{
    public class ClientImplementedAdapter : ConsumerPropertyAdapterBase
    {
        public ClientImplementedAdapter(IConsumerData consumerData)
            : base(consumerData, OpcUaPropertyAttributes.ClientImplemented)
        {
        }

        protected override object GetPropertyValue()
        {
            if (ConsumerData == null || string.IsNullOrEmpty(ConsumerData.ClientImplemented.ToString()))
            {
                return DefaultValue;
            }
            return ConsumerData.ClientImplemented.ToString();
        }
    }
}
