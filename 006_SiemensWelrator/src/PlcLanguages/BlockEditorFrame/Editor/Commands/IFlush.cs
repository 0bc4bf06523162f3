namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// The flush command of an editor: flushes its registered flushables at once.
    /// </summary>
    public interface IFlush : IFlushableContainer
    {
        void FlushDirectly();
    }
}
