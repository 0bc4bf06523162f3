/*
 * Event data that carries one online group signature repository identifier, set once in the
 * constructor and exposed read-only to the handlers that receive it.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable;
using SysEvent = System.EventArgs;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Cache
{
    public class RepositoryUpdatedEventArgs : SysEvent
    {
        public RepositoryUpdatedEventArgs(OnlineGroupSignatureRepositoryId onlineGroupSignatureRepositoryId)
        {
            OnlineGroupSignatureRepositoryId = onlineGroupSignatureRepositoryId;
        }

        public OnlineGroupSignatureRepositoryId OnlineGroupSignatureRepositoryId { get; }
    }
}
