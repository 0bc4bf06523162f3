namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// A cache of the compatibility (ES) versions of targets that the compare state explanation providers may share
    /// (as its users name it; they pass none, and the providers read the explanation without one).
    /// </summary>
    public interface ICompatibilityVersionProviderCache
    {
    }
}
