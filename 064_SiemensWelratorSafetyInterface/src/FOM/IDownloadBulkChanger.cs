namespace Siemens.Welrator.Safety.Interface.FOM
{
    public interface IDownloadBulkChanger
    {
        /// <summary>
        /// Whether the download holds at least one failsafe block.
        /// </summary>
        bool IsAtLeastOneFailsafeBlockPartOfDownload();
    }
}
