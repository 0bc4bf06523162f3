namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    public interface IDownUploadConnection
    {
    }
}
