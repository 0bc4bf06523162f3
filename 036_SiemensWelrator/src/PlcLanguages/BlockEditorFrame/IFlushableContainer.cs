namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Keeps the flushables whose pending state is written out together.
    /// </summary>
    public interface IFlushableContainer
    {
        void AddFlushable(IFlushable flushable);

        void RemoveFlushable(IFlushable flushable);
    }
}
