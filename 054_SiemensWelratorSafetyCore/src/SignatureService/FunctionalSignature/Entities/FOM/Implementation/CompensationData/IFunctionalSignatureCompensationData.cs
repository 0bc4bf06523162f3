namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData
{
    using System.Collections.Generic;

    using Siemens.Welrator.Safety.Interface.SignatureService;

    /// <summary>
    /// Functional signature compenation data.
    /// </summary>
    internal interface IFunctionalSignatureCompensationData
    {
        /// <summary>
        /// Gets or sets the data version of the data content.
        /// </summary>
        FunctionalSignatureCompensationDataVersion SignatureCompensationDataVersion { get; set; }

        /// <summary>
        /// Gets or sets the functional signature compensation version triggers the FBD visitor change detection.
        /// This is the expected functional signature version after FBD code change.
        /// </summary>
        FunctionalSignatureVersion FunctionalSignatureCompensationNeededForVersion { get; set; }

        /// <summary>
        /// Gets the dictionary that maps a functional signature version to all the compensation values.
        /// </summary>
        IDictionary<FunctionalSignatureVersion, IDictionary<FSignatureType, uint>> FunctionalSignatureCompensationValues { get; }

        /// <summary>
        /// Gets the dictionary of the functional signature values of the block.
        /// </summary>
        IDictionary<FSignatureType, uint> FunctionalSignatureOriginalSignatureValues { get; }
    }


}
