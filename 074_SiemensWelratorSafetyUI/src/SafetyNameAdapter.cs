/*
 * Read-only name adapter that shows the "HeadingPNVCaption" text from the global resources.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI
{
    internal class SafetyNameAdapter : SafetyResourceReadOnlyAdapter
    {
        public SafetyNameAdapter()
            : base("HeadingPNVCaption", typeof(Siemens.Welrator.Safety.UI.Resources.Global))
        {
        }
    }
}
