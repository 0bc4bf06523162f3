// Stand-in for the host framework: Siemens.Automation.FrameApplication interface IPathNavigator, the path
// navigation bar a view frame offers as a service; it shows the path down to the edited object.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication
{
    public interface IPathNavigator
    {
        /// <summary>Builds the path with the given object as its root.</summary>
        void Create(IBrowsable root);

        /// <summary>Builds the path from the given root down to the given child.</summary>
        void Create(IBrowsable root, IBrowsable child);
    }
}
