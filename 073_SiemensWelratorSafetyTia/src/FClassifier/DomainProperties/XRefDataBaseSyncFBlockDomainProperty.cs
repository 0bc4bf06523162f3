/*
 * Decides whether an F-block has this property from its extension's role and block name.
 * Test-suite blocks qualify, safe F-call blocks qualify unless their name is in a fixed set, and
 * every other role does not. The constructor only passes its arguments on to the base.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class XRefDataBaseSyncFBlockDomainProperty : IdentityBasedFBlockDomainProperty
    {
        public XRefDataBaseSyncFBlockDomainProperty(IInternalClassifier blockClassifier, IInternalClassifier cpuClassifier, IFailsafeCoreObjectFactory failsafeObjectFactory)
            : base(blockClassifier, cpuClassifier, failsafeObjectFactory)
        {
        }

        /// <summary>
        /// The role is checked before the name, so a TestSuite block returns true whatever its
        /// name.
        /// </summary>
        protected override bool CheckIdentity(IFBlock fBlock, IFBlockExtension blockExtension)
        {
            if (blockExtension.Role == BlockMainRole.TestSuite)
            {
                return true;
            }

            // For example, a SafeFCall block named CycleTimeMonitoring falls through to false,
            // while a SafeFCall block with any other name returns true.
            if (blockExtension.Role == BlockMainRole.SafeFCall && !s_BlocksNeededXrefDataBase.Contains(blockExtension.BlockName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Static and read-only, so one set is shared by all instances.
        /// </summary>
        private static readonly HashSet<BlockName> s_BlocksNeededXrefDataBase = new HashSet<BlockName>
        {
            BlockName.CycleTimeMonitoring,
            BlockName.ActualValueStorageIfFault
        };
    }
}
