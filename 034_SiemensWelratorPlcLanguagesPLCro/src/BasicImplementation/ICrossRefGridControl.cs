using Siemens.Automation.DomainServices.DomainGrid;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation
{
    /// <summary>
    /// Implemented by Views to participate in the ICommandServices (mainly used for printing)
    /// </summary>
    internal interface ICrossRefGridControl
    {
        /// <summary>
        /// Set by CrossRefView when the control is created, so the control can reach its view.
        /// </summary>
        CrossRefView View { get; set; }
        /// <summary>
        /// CrossRefView casts its Control to this interface to reach the grid for find, scroll and
        /// print.
        /// </summary>
        IDomainGrid DomainGrid {
            get;
        }
    }
}
