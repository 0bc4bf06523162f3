using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>The style of a property of a common-command view.</summary>
    public class HwcnCommonCommandStyleSupport : IHwcnCommonCommandStyleSupport
    {
        public HwcnCommonCommandStyleSupport(HwcnCommonCommandStyles style)
        {
            Style = style;
        }

        public HwcnCommonCommandStyles Style { get; }
    }
}
