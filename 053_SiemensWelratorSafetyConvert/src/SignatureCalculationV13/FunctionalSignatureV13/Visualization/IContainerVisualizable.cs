namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization
{
    /// <summary>
    ///   An object that knows how to visualize itself (recursively)
    /// </summary>
    internal interface IContainerVisualizable
    {
        /// <summary>
        /// Returns the number of children.
        /// </summary>
        int EstimatedChildrenCount { get; }

        /// <summary>
        /// Calls VisualizeChildren on the visualizier for dispatching.
        /// </summary>
        void VisualizeChildren(IVisualizer visualizer, int level);
    }
}
