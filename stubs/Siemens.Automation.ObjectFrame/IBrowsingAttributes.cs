// Stands in for the host framework's Siemens.Automation.ObjectFrame.IBrowsingAttributes: the attribute set
// whose BrowsingParameters (bit flags) tell the browsers how to show an object.
namespace Siemens.Automation.ObjectFrame
{
    public interface IBrowsingAttributes : IAttributeSet
    {
        long BrowsingParameters { get; set; }
    }
}
