using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    /// <summary>The label of a property of a common-command view (a service of its adapter).</summary>
    public interface IHwcnCommonCommandLabelSupport
    {
        /// <summary>The label; null where the property has none.</summary>
        MultiLanguageString Label { get; }
    }
}
