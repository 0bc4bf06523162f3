/*
 * Model variant that finds the fail-safe info through the folder-to-proxy relation and can replace
 * a parent that is no longer valid.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FMemoryCardModel : FCpuModel
    {
        public FMemoryCardModel(ICoreObject failsafeInfoParent)
            : base(failsafeInfoParent)
        {
        }

        public override ICoreObject FailsafeInfoCore
        {
            get
            {
                // The parent is read only when the cache must be refreshed, so a replaced parent
                // takes effect at the next lookup, not while a live cached object exists.
                if (m_FailsafeInfoCore == null || m_FailsafeInfoCore.IsDeleting || m_FailsafeInfoCore.IsDeleted)
                {
                    FailsafeInfoParent.TryGetLinkedObject(FailsafeInfoProxy.InRelations.FolderToFailsafeInfoProxy, out m_FailsafeInfoCore);
                }

                return m_FailsafeInfoCore;
            }
        }

        public override ICoreObject FailsafeInfoParent
        {
            get
            {
                // Without an update delegate an invalid parent is kept and returned; clearing the
                // cache before replacing drops any info object taken from the old parent.
                if (!m_FailsafeInfoParent.IsValidNoRef() && FailsafeInfoParentUpdate != null)
                {
                    // Invalidate cache:
                    m_FailsafeInfoCore = null;

                    // update the parent:
                    m_FailsafeInfoParent = FailsafeInfoParentUpdate();
                }

                return m_FailsafeInfoParent;
            }
        }
    }
}
