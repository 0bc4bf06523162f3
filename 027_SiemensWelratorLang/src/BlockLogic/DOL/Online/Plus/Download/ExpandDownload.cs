namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The expand download, as its users build and read it.
    /// </summary>
    public class ExpandDownload
    {
    }
}
