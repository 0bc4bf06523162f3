namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The entity instance id, as its users build and read it.
    /// </summary>
    public class EntityInstanceId
    {
    }
}
