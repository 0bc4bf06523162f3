namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization
{
  internal interface IInterfaceRefsVisualizable
  {
    /// <summary>
    /// The amount of functional elements or signatures that are visualized.
    /// </summary>
    /// <remarks>Only an estimate. As long as the container (like for FB INSTANCE) is not yet fully calculated and may have different amount of childs.</remarks>
    int EstimatedInterfaceRefs { get; }

    void VisualizeInterfaceRefs(IVisualizer visualizer, int level);
  }
}
