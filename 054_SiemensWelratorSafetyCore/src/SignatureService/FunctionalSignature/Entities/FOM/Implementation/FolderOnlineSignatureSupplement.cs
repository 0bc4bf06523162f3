/*
 * Reads a folder's signature back from the online CPU instead of computing it. A value is given
 * only when the folder meets the base preconditions and its CPU has an online counterpart that
 * reports IsOnline. In that case, each entry of the folder's location hierarchy is hashed into a
 * GroupHierarchyId and looked up in the online CPU's signature repository supplement. Otherwise
 * the value is 0. The result is written into the value object shared through the base class, so
 * every read of FolderSignature overwrites and returns that same object.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Components;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation
{
    internal class FolderOnlineSignatureSupplement :
        FolderSignatureSupplementBase, IFolderOnlineSignatureSupplement
    {
        public FolderOnlineSignatureSupplement(IFolder fObject)
            : base(fObject)
        {
        }

        public bool ProvidesFolderSignature => SatisfiesFolderSignaturePreconditions && IsCpuOnline();

        public IFSignatureValue<uint> FolderSignature
        {
            get
            {
                // ProvidesFolderSignature is checked first, so the repository is queried only
                // while the CPU is online. The lookup runs again on every read, and nothing is
                // cached between reads.
                m_FolderSignatureValue.Value = ProvidesFolderSignature ? ExtractOnlineSignature().Value : 0;
                return m_FolderSignatureValue;
            }
        }


        private IFSignatureValue<uint> ExtractOnlineSignature()
        {
            if (TryGetOnlineCpu(out var unspecificOnlineCpu))
            {
                // Every hierarchy entry goes through the same SHA-256 hex formatting. The
                // repository later compares each hash, in order, against the HashName of the
                // stored groups.
                var groupHierarchyId = new Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
                    .FOM.Immutable.GroupHierarchyId(
                        FObject.LocationHierarchy.Select(ComputeSha256).ToList());

                var onlineSignatureRepository = unspecificOnlineCpu.GetSupplement<IOnlineSignatureRepository>();

                return onlineSignatureRepository.GetSignatureByGroupHierarchyId(groupHierarchyId);
            }

            // This path is reached when the folder's CPU has no online counterpart.
            return
                new FSignatureValue<uint>(0);
        }

        private bool IsCpuOnline()
        {
            return TryGetOnlineCpu(out var unspecificOnlineCpu) && unspecificOnlineCpu.IsOnline;
        }

        private bool TryGetOnlineCpu(out IUnspecificOnlineCpu unspecificOnlineCpu)
        {
            // The result is null when Cpu is not an IFCpu or when it has no OnlineCpu.
            unspecificOnlineCpu = (FObject.Cpu as IFCpu)?.OnlineCpu;
            return unspecificOnlineCpu != null;
        }
    }
}
