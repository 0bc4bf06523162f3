namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir
{
    public interface IDownloadInRunChecker
    {
    }
}
