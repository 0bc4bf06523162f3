// Stands in for the host framework's Siemens.Automation.DomainServices interface IPostDownload: a load participant
// that checks and acts after a download.
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.DomainServices
{
    public interface IPostDownload
    {
        void Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData);
        bool Check(int id);
        bool DoAction(int id);
        void Dispose();
    }
}
