namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.TreeWrapperV12_0
{
    /// <summary>
    /// The debug information wire classic v12 0, as its users build and read it.
    /// </summary>
    public class DebugInformationWireClassicV12_0
    {
    }
}
