namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
    /// <summary>
    /// The upload, as its users call it.
    /// </summary>
    public interface IUpload
    {
    }
}
