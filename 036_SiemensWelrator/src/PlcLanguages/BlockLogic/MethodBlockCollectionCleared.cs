namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Notification method, which is called, when a block colleciton is after cleared.
    /// </summary>
    public delegate void MethodBlockCollectionCleared();
}
