namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The make compile context base of the PLC languages (implemented or extended by IIdentManagerCacheContext, IMakeCacheContext, IMakeContext).
    /// </summary>
    public interface IMakeCompileContextBase
    {
    }
}
