/*
 * Declares a public service that raises RepositoryUpdated, registered under the same service id
 * string as IOnlineGroupSignatureStorage.
 */
using Siemens.Automation.Basics;
using System;
using RepositoryUpdatedEventArgs = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Cache.RepositoryUpdatedEventArgs;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    [DlcServiceId("Siemens.Simatic.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache")]
    public interface IOnlineGroupSignatureStorageEvents
    {
        event EventHandler<RepositoryUpdatedEventArgs> RepositoryUpdated;
    }
}
