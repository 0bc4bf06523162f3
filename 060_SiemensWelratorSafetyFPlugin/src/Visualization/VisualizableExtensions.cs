using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.FPlugin.Visualization
{
    /// <summary>
    /// The visualizers' way into the elements: every element of the tree, signature and signature
    /// list draws itself through its (explicitly implemented) visualizable interfaces, so a
    /// visualizer hands itself to the element as it holds it. An element that is not visualizable
    /// throws, as the visualizers' casts do.
    /// </summary>
    internal static class VisualizableExtensions
    {
        public static void Visualize(this object element, IVisualizer visualizer, int level = 0)
        {
            ((IVisualizable)element).Visualize(visualizer, level);
        }

        public static void VisualizeChildren(this object container, IVisualizer visualizer, int level = 0)
        {
            ((IContainerVisualizable)container).VisualizeChildren(visualizer, level);
        }

        public static void VisualizeInterfaceRefs(this object block, IVisualizer visualizer, int level)
        {
            ((IInterfaceRefsVisualizable)block).VisualizeInterfaceRefs(visualizer, level);
        }
    }
}
