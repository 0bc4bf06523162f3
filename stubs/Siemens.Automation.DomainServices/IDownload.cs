// Stand-in for the host framework: a participant of the download to a device: initialized with
// the command and load services, then asked for its size and called before, for and after the
// download of each target and device.
namespace Siemens.Automation.DomainServices
{
    public interface IDownload
    {
        void Init(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData);

        bool CanCalculateTotalDownloadSize(int id);

        long CalculateTotalDownloadSize(int id);

        bool PreTargetDownload(int id);

        bool PreDeviceDownload(int id);

        bool Download(int id);

        bool PostDeviceDownload(int id);

        bool PostTargetDownload(int id);

        void Dispose();
    }
}
