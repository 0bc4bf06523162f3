namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// The debug information part classic v12 0, as its users build and read it.
    /// </summary>
    public class DebugInformationPartClassicV12_0
    {
    }
}
