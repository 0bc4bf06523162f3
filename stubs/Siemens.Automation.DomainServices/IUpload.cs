// Stand-in for the host framework: a participant of the upload from a device: initialized with
// the command and load services, then asked for its size, called for the upload and after it.
namespace Siemens.Automation.DomainServices
{
    public interface IUpload
    {
        void Init(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData);

        bool CanCalculateTotalUploadSize(int id);

        long CalculateTotalUploadSize(int id);

        bool Upload(int id);

        bool PostUploadAction(int id);

        void Dispose();
    }
}
