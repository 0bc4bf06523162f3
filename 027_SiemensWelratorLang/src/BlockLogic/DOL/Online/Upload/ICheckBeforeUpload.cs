namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
    /// <summary>
    /// The check before upload, as its users call it.
    /// </summary>
    public interface ICheckBeforeUpload
    {
    }
}
