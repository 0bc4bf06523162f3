namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The entity instance rid, as its users build and read it.
    /// </summary>
    public class EntityInstanceRid
    {
    }
}
