namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The aid, as its users build and read it.
    /// </summary>
    public class Aid
    {
    }
}
