namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Notification method, which is called, when a block is added to block collection.
    /// </summary>
    public delegate void MethodBlockCollectionChanged();
}
