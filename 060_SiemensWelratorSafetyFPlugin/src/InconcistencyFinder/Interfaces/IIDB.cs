/*
 * Instance data block model holding its variables, LnD, P_LOCAL and PE_LOCAL values, linked
 * B-signatures, name, path, parent IDB and an ISig value.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IIDB
    {
        Variable LnD { get; }
        Variable DnP_LOCAL { get; }
        int DnPE_LOCAL { get; }
        List<Variable> Variables { get; }

        List<BSignature> BelongingBSignatures { get; }

        string BelongingBsignature { get; set; }

        string Name { get; }

        int ISig { get; set; }


        IDB Parent { get; set; }

        string Path { get; set; }

        /// <summary>
        /// LnD is exposed twice, as a Variable through the property and as a long through GetLnD.
        /// </summary>
        long GetLnD();

        /// <summary>
        /// Setting the linked B-signatures, computing ISig, setting the D signatures and finalizing
        /// are four separate calls, with no order enforced by this interface.
        /// </summary>
        void SetBelongingBSignatures(List<BSignature> belongingBSignatures);

        void CalculateISig();

        ulong GetCycles();

        void SetDSignatures();

        void FinalizeIDB();
    }
}
