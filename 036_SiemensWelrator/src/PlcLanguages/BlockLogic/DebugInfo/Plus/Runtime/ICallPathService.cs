namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// Gives the code address (SAC) at which a call path is triggered.
    /// </summary>
    public interface ICallPathService
    {
        long GetSacForCallPathTrigger(LanguageElement call);
    }
}
