// Stand-in for the host framework: Siemens.Automation.DomainServices class LoadConditionModifiedBaseArgs, the base of
// the arguments the load dialog passes when the user changes a load condition (the kinds of change derive from it).
namespace Siemens.Automation.DomainServices
{
    public class LoadConditionModifiedBaseArgs : System.EventArgs
    {
    }
}
