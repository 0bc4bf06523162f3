using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Navigation on printnodes
    /// </summary>
    public interface IPrintNodeNavigator
    {
        /// <summary>
        /// Returns the printnode found during traversal down the tree for a given routing info string
        /// </summary>
        IPrintNode this[string routingInfoString] { get; }

        /// <summary>
        /// Returns the printnode found during traversal down the tree for a given routing info array
        /// </summary>
        IPrintNode this[int[] routingInfo] { get; }
    }
}
