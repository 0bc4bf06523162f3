/*
 * Tracks which lifelist targets currently have a non-verified provider active.
 * GetOrCreateNonVerifiedProvider hands out one disposable token per target ObjectId and returns
 * the existing token on repeated calls. IsNonVerifiedActive reports whether a token for the target
 * is still held. Disposing a token raises its Disposed event, which removes it from the set.
 * Because the token is shared, one Dispose ends the state for every caller that received it.
 * OnDetach unsubscribes from and forgets all tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    internal class OmsPlusNonVerifiedProvider : IDisposable
    {
        public ObjectId ObjectId { get; }

        public OmsPlusNonVerifiedProvider(ObjectId objectId)
        {
            ObjectId = objectId;
        }

        public event EventHandler<EventArgs> Disposed;

        public void Dispose()
        {
            // Disposal is not recorded, so every call raises Disposed again. After the first call
            // the Dlc has already unsubscribed, so further calls have no effect on it.
            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }

    internal class OmsPlusNonVerifiedProviderDlc : AbstractDlc, IOmsPlusNonVerifiedProvider
    {
        /// <summary>
        /// The provider type does not override Equals, so the set compares by reference. Lookups by
        /// target therefore scan it for a matching ObjectId.
        /// </summary>
        private readonly HashSet<OmsPlusNonVerifiedProvider> m_ProviderMap = new HashSet<OmsPlusNonVerifiedProvider>();

        private OmsPlusNonVerifiedProviderDlc()
        {
        }

        protected override void OnDetach()
        {
            // Unsubscribing before clearing means tokens handed out earlier no longer reach this
            // Dlc when they are disposed later.
            foreach (var provider in m_ProviderMap)
            {
                provider.Disposed -= ProviderDisposed;
            }
            m_ProviderMap.Clear();
        }

        private void ProviderDisposed(object sender, EventArgs e)
        {
            // The cast holds because this handler is only attached to OmsPlusNonVerifiedProvider
            // instances, which pass themselves as sender.
            var t = (OmsPlusNonVerifiedProvider) sender;
            t.Disposed -= ProviderDisposed;
            m_ProviderMap.Remove(t);
        }

        public IDisposable GetOrCreateNonVerifiedProvider(ICoreObject target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            // Only targets in lifelist scope are accepted. Any other target throws
            // InvalidOperationException naming the target id.
            if (!IecplUtilitiesWrapper.GetInstance().IsScopeLifeList(target))
                throw new InvalidOperationException(
                    string.Format(
                        "The given target {0} is not of scope lifelist! Creating a non verified provider is only allowed in lifelist scenarios!",
                        target.Id));

            // At most one provider exists per ObjectId. An existing one is returned as the same
            // instance, and a new one is subscribed before it is stored so its disposal is always
            // noticed.
            var foundModel = m_ProviderMap.FirstOrDefault(t => t.ObjectId == target.Id);
            if (foundModel == null)
            {
                foundModel = new OmsPlusNonVerifiedProvider(target.Id);
                foundModel.Disposed += ProviderDisposed;
                m_ProviderMap.Add(foundModel);
            }

            return foundModel;
        }

        public bool IsNonVerifiedActive(ICoreObject target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            return m_ProviderMap.Any(t => t.ObjectId == target.Id);
        }
    }
}
