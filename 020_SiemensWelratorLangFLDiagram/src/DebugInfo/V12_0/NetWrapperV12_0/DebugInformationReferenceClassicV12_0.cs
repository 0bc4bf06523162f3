namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// The debug information reference classic v12 0, as its users build and read it.
    /// </summary>
    public class DebugInformationReferenceClassicV12_0
    {
    }
}
