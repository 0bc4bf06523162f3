// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICoreAttributes.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreAttributes : IAttributeSet
    {
        string Name { get; set; }
        string Author { get; set; }
        string Comment { get; set; }
        Siemens.Automation.ObjectFrame.ICoreObject Parent { get; }
        string Subtype { get; set; }
    }
}
