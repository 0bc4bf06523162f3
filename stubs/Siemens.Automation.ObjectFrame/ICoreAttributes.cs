// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICoreAttributes.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreAttributes
    {
        string Name { get; set; }
    }
}
