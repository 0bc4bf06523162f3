// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.XRefSupport enum FilterMatch: whether
// an object matches a filter (Maybe where only a run-time value would tell).
namespace Siemens.Automation.XRef.ExtensionContract.XRefSupport
{
    public enum FilterMatch
    {
        False = 0,
        True = 1,
        Maybe = 2
    }
}
