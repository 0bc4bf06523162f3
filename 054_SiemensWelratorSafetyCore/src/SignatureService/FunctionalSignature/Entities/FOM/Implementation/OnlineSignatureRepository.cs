/*
 * Per online CPU, keeps the tree of group signatures read from that CPU, in a storage keyed by an
 * id the factory derives from the CPU. Update replaces the stored tree with a given root group. It
 * does nothing when the root or the CPU is null. GetSignatureByGroupHierarchyId walks the stored
 * tree one level per hashed name and parses the hex signature of the group it ends on. It returns
 * 0 as soon as a level has no matching child.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class OnlineSignatureRepository : FailsafeSupplementObjectBase<IUnspecificOnlineCpu>, IOnlineSignatureRepository
    {
        private readonly IOnlineGroupSignatureStorage m_OnlineGroupSignatureStorage;
        private readonly IGroupSignatureFactory m_GroupSignatureFactory;
        
        public OnlineSignatureRepository(IUnspecificOnlineCpu fObject, 
            IOnlineGroupSignatureStorage onlineGroupSignatureCache, 
            IGroupSignatureFactory groupSignatureFactory) :
            base(fObject)
        {
            // Both dependencies are required, so a missing one fails at construction instead of at
            // the first lookup.
            m_OnlineGroupSignatureStorage = onlineGroupSignatureCache ?? throw new ArgumentNullException(nameof(onlineGroupSignatureCache));
            m_GroupSignatureFactory = groupSignatureFactory ?? throw new ArgumentNullException(nameof(groupSignatureFactory));
        }

        public void Update(Group rootGroup)
        {
            if (rootGroup == null)
            {
                return;
            }

            if (FObject.Cpu == null)
            {
                return;
            }

            m_OnlineGroupSignatureStorage.UpdateRepository(m_GroupSignatureFactory.CreateOnlineGroupSignatureRepositoryId(FObject.Cpu), rootGroup);
        }
        

        public IFSignatureValue<uint> GetSignatureByGroupHierarchyId(GroupHierarchyId groupHierarchyId)
        {
            if (groupHierarchyId == null)
            {
                throw new ArgumentNullException(nameof(groupHierarchyId));
            }

            var hierarchy = groupHierarchyId.HashHierarchy;
            var storedRoot = GetOnlineGroupSignatures();
            // The first hierarchy entry is never compared, because the walk begins at the stored
            // root and the loop skips it.
            var activeRoot = storedRoot.Children;
            // Starting point of the walk. If the hierarchy has at most one entry, the loop never
            // runs and the stored root's Signature is parsed.
            var foundRoot = storedRoot;

            // For the hierarchy [h0, h1, h2], h0 is skipped. The child of the root named h1 is
            // found, then that group's child named h2, and the Signature of h2 is parsed.
            foreach (string hashName in hierarchy.Skip(1))
            {
                // string.Equals compares ordinally and is case-sensitive. SingleOrDefault throws
                // InvalidOperationException if two siblings carry the same hash name.
                foundRoot = activeRoot.SingleOrDefault(t => t.HashName.Equals(hashName));

                if (foundRoot == null)
                {
                    return new FSignatureValue<uint>(0);
                }

                activeRoot = foundRoot.Children;
            }

            // Base 16 parsing accepts an optional "0x" prefix, so "0x1A" gives 26. Text that is
            // not hex throws FormatException. A value over 32 bits throws OverflowException. A
            // null signature gives 0.
            return new FSignatureValue<uint>(Convert.ToUInt32(foundRoot.Signature, 16));
        }

        /// <summary>
        /// The repository id is built the same way as in Update, so a read returns the tree last
        /// written for this CPU.
        /// </summary>
        private Group GetOnlineGroupSignatures()
        {
            return m_OnlineGroupSignatureStorage.ReadSignatures(
                m_GroupSignatureFactory.CreateOnlineGroupSignatureRepositoryId(FObject.Cpu));
        }
    }
}
