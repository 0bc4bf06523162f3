namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Service;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Overall, software, hardware and communication signatures, each split into functional and
    /// system parts.
    /// </summary>
    internal interface ICalculatedSignatures
    {
        IFSignatureValue OverallFunctionalSignature { get; }
        IFSignatureValue OverallSystemSignature { get; }

        IFSignatureValue SoftwareFunctionalSignature { get; }
        IFSignatureValue SoftwareSystemSignature { get; }

        IFSignatureValue HardwareFunctionalSignature { get; }
        IFSignatureValue HardwareSystemSignature { get; }

        IFSignatureValue CommunicationPropertiesSignature { get; }
        IFSignatureValue CommunicationAdressSignature { get; }
    }

    /// <summary>
    /// Interface to mark a class representing a signature, that can be comprimized
    /// on each sub signature of the orignial signature
    /// </summary>
    internal interface IFSignature : IFSignatureProvider
    {
        /// <summary>
        /// The type used to select this sub-signature inside a container.
        /// </summary>
        FSignatureType SignatureType { get; }
    }

    /// <summary>
    /// Container to hold a changeable amount of signatures of different types.
    /// With specification of a <see cref="FSignatureTypeGroup"/> a sub-signature
    /// can be seen as group signature.
    /// </summary>
    internal interface IFSignatureContainer : IEnumerable<IFSignature>
    {
        bool HasSignature(FSignatureType sigType);

        /// <summary>
        /// A signature may be present but invalid, so check this separately from HasSignature.
        /// </summary>
        bool IsValid(FSignatureType sigType);

        /// <summary>
        /// Call HasSignature first, since a missing type gives no provider.
        /// </summary>
        IFSignatureProvider GetSignature(FSignatureType sigType);

        /// <summary>
        /// Picks the sub-signatures that belong to one type group, so they can be combined into a
        /// group signature.
        /// </summary>
        IEnumerable<IFSignature> GetRelevantSignatures(FSignatureTypeGroup fSignatureTypeGroup);
    }

    internal interface IFSignatureProvider
    {
        string Identifier { get; }

        IFSignatureValue SignatureValue { get; }

        /// <summary>
        /// Gives the same signature seen in a different role; which view to use depends on whether
        /// it is being counted or changed.
        /// </summary>
        IFSignature GetFSignature();

        IFSignature AsTarget();

        IFSignaturePart AsPart();
    }
}
