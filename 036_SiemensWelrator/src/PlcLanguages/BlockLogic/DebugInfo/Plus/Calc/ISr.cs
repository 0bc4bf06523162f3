namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc
{
    /// <summary>
    /// The debug calculator of a shift right (SSI, SSD, SRW, SRD); its status word comes through <see cref="IBinaryStw"/>.
    /// </summary>
    public interface ISr
    {
    }
}
