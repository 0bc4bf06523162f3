namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.NetWrapperV12_0
{
    /// <summary>
    /// The debug information connection v12 0, as its users build and read it.
    /// </summary>
    public class DebugInformationConnectionV12_0
    {
    }
}
