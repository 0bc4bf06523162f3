namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// The debug calculator of a rotate right (RRD); its status word comes through <see cref="IBinaryStw"/>.
    /// </summary>
    public interface IRr
    {
    }
}
