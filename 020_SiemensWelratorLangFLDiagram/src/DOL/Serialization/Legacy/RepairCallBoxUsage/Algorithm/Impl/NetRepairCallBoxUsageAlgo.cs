/*
 * Recomputes the call-box usage of a sequence of call parts from the idents they refer to. For
 * each part, Update resolves the block-interface-info ident and the instance-reference ident from
 * their nullable ids through a read-only ident-manager registration. It then asks
 * CallBoxUsageFactory for the usage those idents imply and writes it back unless the stored value
 * is to be kept. The ident manager is supplied once at construction and may not be null.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.Algorithm.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.Algorithm.Impl
{
    internal class NetRepairCallBoxUsageAlgo
    {
        /// <summary>
        /// Only used to open the read-only registration in Update; the lookups themselves go
        /// through the cookie's IdentManager.
        /// </summary>
        private IIdentManager m_IdentManager;

        /// <summary>
        /// This algorithm handles 'CallBoxUsage'.
        /// </summary>
        /// <param name="identManager">Ident manager</param>
        public NetRepairCallBoxUsageAlgo(IIdentManager identManager)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_IdentManager = identManager;
        }

        /// <summary>
        /// Update call box usage from given call parts.
        /// </summary>
        /// <param name="callParts">List of call parts to update.</param>
        /// <returns>True if updated and no errors.</returns>
        public bool Update(IEnumerable<ICallPartRepairCallBoxUsageAlgo> callParts)
        {
            bool success = true;

            // A null sequence is a no-op that returns success without registering with the ident
            // manager.
            if (callParts != null)
            {
                // The registration spans the whole loop and is disposed when the loop ends, even
                // if a lookup throws, so a lazily produced sequence is also enumerated inside it.
                using (IIdentManagerCookie cookie = m_IdentManager.Register(IdentManagerRegisterMode.ReadOnly))
                {
                    foreach (ICallPartRepairCallBoxUsageAlgo part in callParts)
                    {
                        IBlockInterfaceInfoInternal blockInterfaceInfoIdent = null;
                        IIdent instanceReferenceIdent = null;

                        // A missing id leaves the ident null; for the block info this makes the
                        // factory return Undef.
                        if (part.BlockInterfaceInfoIdentRefId != null)
                        {
                            // The explicit cast throws InvalidCastException if the ident found is
                            // not an IBlockInterfaceInfoInternal.
                            blockInterfaceInfoIdent =
                                (IBlockInterfaceInfoInternal)cookie.IdentManager.Get((int)part.BlockInterfaceInfoIdentRefId);
                        }
                        if (part.InstanceReferenceIdentRefId != null)
                        {
                            instanceReferenceIdent = cookie.IdentManager.Get((int)part.InstanceReferenceIdentRefId);
                        }

                        CallBoxUsage newCallBoxUsage = CallBoxUsageFactory.GetCallBoxUsage(blockInterfaceInfoIdent, instanceReferenceIdent);

                        // An existing usage is kept when the new one is Undef, and an equal one is
                        // not rewritten. Example: stored LocalCall with computed Undef stays
                        // LocalCall; stored null with computed Undef becomes Undef; stored
                        // GlobalCall with computed LocalCall is overwritten.
                        if ((part.CallBoxUsage != null
                             && newCallBoxUsage == RepairCallBoxUsage.CallBoxUsage.Undef)
                            ||
                            (part.CallBoxUsage != null
                             && part.CallBoxUsage == newCallBoxUsage))
                            continue;

                        part.CallBoxUsage = newCallBoxUsage;
                    }
                }
            }

            return success;
        }

    }
}
