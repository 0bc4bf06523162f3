namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The activate response, as its users build and read it.
    /// </summary>
    public class ActivateResponse
    {
    }
}
