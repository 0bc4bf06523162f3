using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Finds the fail-safe info object linked to a controller target and caches it until that
    /// object is deleted or being deleted.
    /// </summary>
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
        /// Optional callback that yields a new parent; this class never calls it, only the memory
        /// card variant does.
        /// </summary>
        public Func<ICoreObject> FailsafeInfoParentUpdate
        {
            get; set;
        }

        public virtual ICoreObject FailsafeInfoCore
        {
            get
            {
                // The cache is refreshed when it is empty or the cached object is deleting or
                // deleted; if no link exists the result stays null.
                if (m_FailsafeInfoCore == null || m_FailsafeInfoCore.IsDeleting || m_FailsafeInfoCore.IsDeleted)
                {
                    FailsafeInfoParent.TryGetLinkedObject(FailsafeInfo.InRelations.ControllerTargetToFailsafeInfo, out m_FailsafeInfoCore);
                }

                return m_FailsafeInfoCore;
            }
        }

        /// <summary>
        /// True only when a linked fail-safe info object can be found right now.
        /// </summary>
        public bool HasFailsafeInfoCore
        {
            get
            {
                return (FailsafeInfoCore != null);
            }
        }
    }
}
