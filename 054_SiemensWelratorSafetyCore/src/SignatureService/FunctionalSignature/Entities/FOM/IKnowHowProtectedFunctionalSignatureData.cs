namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM
{
    using System;

    using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
    using Siemens.Welrator.Safety.Interface.Utilities;

    /// <summary>
    /// Know-How Protected funktional signature data
    /// </summary>
    public interface IKnowHowProtectedFunctionalSignatureData : IEquatable<IKnowHowProtectedFunctionalSignatureData>, ICloneable<IKnowHowProtectedFunctionalSignatureData>, ICloneable
    {
        /// <summary>
        /// Identities of the externally referenced elements, with a checksum over them.
        /// </summary>
        IKnowHowProtectedFunctionalSignatureElementList DedicatedReferenceList { get; }

        /// <summary>
        /// information about outer tree elements that are responsible for the referenceSystemSignature in this block
        /// </summary>
        string ReferenceSystemSignatureImpactDebugString { get; set; }

        /// <summary>
        /// Gets or sets the external references system signature.
        /// Collects the current values in the ram or in the data block of all the calls on a global DB for the calling element (external references). Relevant to ensure functional safety regarding Diversity on system level.
        /// </summary>
        uint ExternalReferencesSystemSignature { get; set; }

        /// <summary>
        /// Gets or sets the element signature of block.
        /// </summary>
        uint ElementSignatureOfBlock { get; set; }

        /// <summary>
        /// Gets or sets the system signature of block.
        /// </summary>
        uint SystemSignatureOfBlock { get; set; }

        /// <summary>
        /// Gets or sets the version of this signature.
        /// </summary>
        KnowHowProtectedFunctionalSignatureDataVersion Version { get; set; }
    }
}
