namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// The debug information reference v12 0, as its users build and read it.
    /// </summary>
    public class DebugInformationReferenceV12_0
    {
    }
}
