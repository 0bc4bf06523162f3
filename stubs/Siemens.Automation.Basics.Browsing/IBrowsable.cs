// Stands in for the host framework's browsing: an object that a browser (project tree, selection
// dialog) can show.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsable
    {
    }
}
