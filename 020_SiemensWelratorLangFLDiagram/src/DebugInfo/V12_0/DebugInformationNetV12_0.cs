namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
    /// <summary>
    /// The debug information net v12 0, as its users build and read it.
    /// </summary>
    public class DebugInformationNetV12_0
    {
    }
}
