/*
 * Declares a public service, registered under a service id string, that keeps a Group of
 * signatures per OnlineGroupSignatureRepositoryId: UpdateRepository writes a group, ReadSignatures
 * returns one and RemoveRepository drops a repository.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    [DlcServiceId("Siemens.Simatic.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache")]
    public interface IOnlineGroupSignatureStorage
    {
        void UpdateRepository(OnlineGroupSignatureRepositoryId repositoryId, Group group);
        Group ReadSignatures(OnlineGroupSignatureRepositoryId repositoryId);
        void RemoveRepository(OnlineGroupSignatureRepositoryId repositoryId);
    }
}
