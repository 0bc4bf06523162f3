namespace Siemens.Welrator.Safety.Tia.LoadService
{
    public interface IFailsafeDownloadBase
    {
    }
}
