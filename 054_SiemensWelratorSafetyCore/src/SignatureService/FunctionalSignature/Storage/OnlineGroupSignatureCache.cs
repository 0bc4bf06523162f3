/*
 * Keeps one signature Group per online repository id in an in-memory dictionary, storing and
 * handing out clones rather than the instances callers pass or receive. UpdateRepository replaces
 * any existing entry and only then raises RepositoryUpdated with that id, so subscribers reading
 * back see the new group. RemoveRepository drops an entry without raising any event.
 * ReadSignatures yields an empty Group for ids with no entry, so callers never get null back.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using RepositoryUpdatedEventArgs = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Cache.RepositoryUpdatedEventArgs;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    /// <summary>
    /// Other components resolve this cache by this service id string; the DLC in this folder
    /// registers IOnlineGroupSignatureStorage under the same string.
    /// </summary>
    [DlcServiceId(
        "Siemens.Simatic.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache")]
    internal class OnlineGroupSignatureCache : IOnlineGroupSignatureStorage, IOnlineGroupSignatureStorageEvents, IDisposable
    {
        private readonly IDictionary<OnlineGroupSignatureRepositoryId, Group> m_GroupStorage =
            new Dictionary<OnlineGroupSignatureRepositoryId, Group>();

        public event EventHandler<RepositoryUpdatedEventArgs> RepositoryUpdated;

        public void UpdateRepository(OnlineGroupSignatureRepositoryId repositoryId, Group group)
        {
            if (repositoryId == null)
                throw new ArgumentNullException("repositoryId");

            if (group == null)
                throw new ArgumentNullException("group");

            // Removing first means the Add below never throws for a duplicate key, so the pair
            // acts as an overwrite; Remove on an absent key just returns false.
            m_GroupStorage.Remove(repositoryId);
            m_GroupStorage.Add(repositoryId, (Group)group.Clone());

            RaiseRepositoryUpdatedEvent(repositoryId);
        }

        public void RemoveRepository(OnlineGroupSignatureRepositoryId repositoryId)
        {
            if (repositoryId == null)
                throw new ArgumentNullException("repositoryId");

            m_GroupStorage.Remove(repositoryId);
        }

        public Group ReadSignatures(OnlineGroupSignatureRepositoryId repositoryId)
        {
            if (repositoryId == null)
                throw new ArgumentNullException("repositoryId");

            Group result;

            if (!m_GroupStorage.TryGetValue(repositoryId, out result))
                return new Group();

            return (Group)result.Clone();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clearing discards every stored group, but handlers attached to RepositoryUpdated are not
        /// detached here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing) m_GroupStorage.Clear();
        }

        private void RaiseRepositoryUpdatedEvent(OnlineGroupSignatureRepositoryId onlineGroupSignatureRepositoryId)
        {
            RepositoryUpdated?.Invoke(this, new RepositoryUpdatedEventArgs(onlineGroupSignatureRepositoryId));
        }
    }
}
