// Stands in for the host framework's path navigation bar of a view frame: it keeps the path it is given (the root, and
// the child down to which it leads); the start draws no bar.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.ViewManager
{
    sealed class PathNavigator : IPathNavigator
    {
        public IBrowsable Root { get; private set; }

        public IBrowsable Child { get; private set; }

        public void Create(IBrowsable root) => Create(root, null);

        public void Create(IBrowsable root, IBrowsable child)
        {
            Root = root;
            Child = child;
        }
    }
}
