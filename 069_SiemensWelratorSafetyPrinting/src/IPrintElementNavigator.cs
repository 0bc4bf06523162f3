using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Navigation on printelements
    /// </summary>
    public interface IPrintElementNavigator
    {
        /// <summary>
        /// Returns the printelement found during traversal down the tree for a given routing info string
        /// </summary>
        IPrintElement this[string routingInfoString] { get; }

        /// <summary>
        /// Returns the printelement found during traversal down the tree for a given routing info array
        /// </summary>
        IPrintElement this[int[] routingInfo] { get; }
    }
}
