namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization
{
    /// <summary>
    /// An object that knows how to visualize itself (recursively)
    /// </summary>
    internal interface IInterfaceRefsVisualizable
    {
        /// <summary>
        /// Returns the number of interface refenences.
        /// </summary>
        int EstimatedInterfaceRefs { get; }

        /// <summary>
        /// Calls VisualizeReferences on the visualizier for dispatching.
        /// </summary>
        void VisualizeInterfaceRefs(IVisualizer visualizer, int level);
    }
}
