namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// The debug calculator of a shift left (SLW, SLD); its status word comes through <see cref="IBinaryStw"/>.
    /// </summary>
    public interface ISl
    {
    }
}
