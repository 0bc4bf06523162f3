using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressDisplay
{
    /// <summary>
    /// The view data of the grid of diagnostic addresses of one configuration object (e.g. a PROFINET
    /// interface); the derived view data fill the rows in <see cref="GetViewData"/>.
    /// </summary>
    public abstract class DiagnosticAddressesViewDataBase
    {
        protected DiagnosticAddressesViewDataBase(IConfigBase wrappedObject)
        {
            WrappedObject = wrappedObject;
        }

        /// <summary>The object whose diagnostic addresses the grid shows.</summary>
        public IConfigBase WrappedObject { get; }

        /// <summary>Fills the grid's rows; the base adds none.</summary>
        public virtual void GetViewData()
        {
        }
    }
}
