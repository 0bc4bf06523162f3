namespace Siemens.Welrator.Lang.OOC
{
    /// <summary>
    /// Marks a block's business logic as taking part in the moving of its object (beside the framework's move hook).
    /// </summary>
    public interface IMovingHook
    {
    }
}
