/*
 * Declares a single Visualize call that takes the visualizer and a nesting level.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization
{
  internal interface IVisualizable
  {
    void Visualize(IVisualizer visualizer, int level);
  }
}
