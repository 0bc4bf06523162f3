namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The omsp block, as its users build and read it.
    /// </summary>
    public class OmspBlock
    {
    }
}
