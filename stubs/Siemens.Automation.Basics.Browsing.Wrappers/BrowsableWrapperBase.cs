// Stands in for the host framework's Siemens.Automation.Basics.Browsing.Wrappers class BrowsableWrapperBase: what a
// browsable grid hands its commands for a row, the wrapper around the row's own browsable (InnerBrowsable).
namespace Siemens.Automation.Basics.Browsing.Wrappers
{
    public abstract class BrowsableWrapperBase
    {
        protected BrowsableWrapperBase(IBrowsable innerBrowsable)
        {
            InnerBrowsable = innerBrowsable;
        }

        public IBrowsable InnerBrowsable { get; }
    }
}
