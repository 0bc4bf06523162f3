namespace Siemens.Welrator.HwConfiguration.Basics.Cir
{
    public interface IDownloadInRunChecker
    {
    }
}
