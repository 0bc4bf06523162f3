// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsingSorter.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsingSorter
    {
        int Compare(IBrowsable x, IBrowsable y);
        IBrowsingSorter Clone();
    }
}
