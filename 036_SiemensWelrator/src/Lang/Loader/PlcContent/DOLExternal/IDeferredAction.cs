namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// The deferred action, as its users call it.
    /// </summary>
    public interface IDeferredAction
    {
        /// <summary>Runs the action (after the write that collected it).</summary>
        void Execute();
    }
}
