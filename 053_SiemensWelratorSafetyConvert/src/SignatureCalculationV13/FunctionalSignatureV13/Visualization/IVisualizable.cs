namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization
{
    /// <summary>
    /// An object that can be handed to a visualizer
    /// </summary>
    internal interface IVisualizable
    {
        /// <summary>
        /// The level gives the nesting depth, so recursive implementations pass a deeper level to
        /// their children.
        /// </summary>
        void Visualize(IVisualizer visualizer, int level);
    }
}
