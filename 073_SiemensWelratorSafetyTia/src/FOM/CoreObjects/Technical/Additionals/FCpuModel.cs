/*
 * Locates the fail-safe info object linked to a parent core object and, below it, the migration
 * info whose status can be written. The fail-safe info is cached and looked up again through the
 * link relation when nothing is cached or the cached object is being deleted or is deleted; the
 * migration info is looked up anew on each access. Derived models can override which parent and
 * which relation are used.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FCpuModel : IFCpuModel
    {
        protected ICoreObject m_FailsafeInfoParent;
        protected ICoreObject m_FailsafeInfoCore;

        public FCpuModel(ICoreObject failsafeInfoParent)
        {
            if (failsafeInfoParent == null)
            {
                throw new ArgumentNullException("failsafeInfoParent");
            }

            m_FailsafeInfoParent = failsafeInfoParent;
        }

        public virtual ICoreObject FailsafeInfoParent
        {
            get
            {
                return m_FailsafeInfoParent;
            }
        }

        /// <summary>
        /// FMemoryCardModel calls this to obtain a new parent when the stored one is no longer
        /// valid.
        /// </summary>
        public Func<ICoreObject> FailsafeInfoParentUpdate
        {
            get; set;
        }

        public virtual ICoreObject FailsafeInfoCore
        {
            get
            {
                // The lookup is repeated whenever the cache is null or holds an object that is
                // being deleted or is deleted.
                if (m_FailsafeInfoCore == null || m_FailsafeInfoCore.IsDeleting || m_FailsafeInfoCore.IsDeleted)
                {
                    FailsafeInfoParent.TryGetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo, out m_FailsafeInfoCore);
                }

                return m_FailsafeInfoCore;
            }
        }

        public bool HasFailsafeInfoCore
        {
            get
            {
                // Checking presence runs the same lookup as FailsafeInfoCore and so fills its
                // cache.
                return (FailsafeInfoCore != null);
            }
        }

        /// <summary>
        /// The migration info linked below the fail-safe info; null without fail-safe info or migration info.
        /// </summary>
        public ICoreObject FailsafeMigrationCore
        {
            get
            {
                ICoreObject failsafeMigrationCore = null;
                if (HasFailsafeInfoCore)
                {
                    FailsafeInfoCore.TryGetLinkedObject(FailsafeInfo.FailsafeInfoToFailsafeMigrationInfo, out failsafeMigrationCore);
                }

                return failsafeMigrationCore;
            }
        }

        public bool HasFailsafeMigrationCore
        {
            get
            {
                return (FailsafeMigrationCore != null);
            }
        }

        /// <summary>
        /// Without migration info there is no object to hold the status, and nothing is written.
        /// </summary>
        public void SetFailsafeMigrationStatus(uint migrationStatus)
        {
            // Read once into a local so the null check and the write use the same lookup result.
            ICoreObject failsafeMigrationCore = FailsafeMigrationCore;
            if (failsafeMigrationCore != null)
            {
                failsafeMigrationCore.GetAttributeSet<IFailsafeMigrationInfo>().MigrationStatus = migrationStatus;
            }
        }
    }
}
