// Stand-in for the host framework: Siemens.Automation.Basics.Goto class StandardLocationNavigatorData, where a "go to"
// link leads: the command to run on which objects with which arguments, the link's text and a navigator to go on with.
using System.Collections;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Basics.Goto
{
    public class StandardLocationNavigatorData
    {
        public string CommandId { get; set; }

        public IList CommandObjects { get; set; }

        public NameObjectCollection CommandArguments { get; set; }

        public ILocationNavigator ForwardNavigator { get; set; }

        public MultilingualText LocationText { get; set; }
    }
}
