namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    /// <summary>
    /// The debug information flddebug value key, as its users call it.
    /// </summary>
    public interface IDebugInformationFLDDebugValueKey
    {
    }
}
