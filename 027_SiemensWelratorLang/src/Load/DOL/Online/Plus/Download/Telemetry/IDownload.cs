using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Telemetry
{
    /// <summary>
    /// The download, as its users call it.
    /// </summary>
    public interface IDownload
    {
        bool CanCalculateTotalDownloadSize(int id);

        bool Download(int id);

        bool PostDeviceDownload(int id);

        bool PostTargetDownload(int id);

        bool PreDeviceDownload(int id);

        bool PreTargetDownload(int id);

        void Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData);

        void Dispose();

        long CalculateTotalDownloadSize(int id);
    }
}
