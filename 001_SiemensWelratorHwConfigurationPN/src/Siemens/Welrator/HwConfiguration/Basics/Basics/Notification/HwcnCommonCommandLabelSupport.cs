using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>The label of a property adapter: the one it offers as a service, else the one a common-command adapter holds.</summary>
    public class HwcnCommonCommandLabelSupport : IHwcnCommonCommandLabelSupport
    {
        public HwcnCommonCommandLabelSupport(IPropertyAdapter propertyAdapter)
        {
            Label = (propertyAdapter?.GetService(typeof(IHwcnCommonCommandLabelSupport)) as IHwcnCommonCommandLabelSupport)?.Label
                ?? (propertyAdapter as HwcnCommonCommandPropertyAdapterBase)?.Label;
        }

        public MultiLanguageString Label { get; }
    }
}
