using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData
{
    /// <summary>
    /// Functional signature compensation data.
    /// </summary>
    internal interface IFunctionalSignatureCompensation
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

        /// <summary>
        /// Tries to retrieve the stored compensation values for a given functional signature version.
        /// </summary>
        /// <param name="functionalSignatureVersion">FSV version.</param>
        /// <param name="compensationValues">Found compensation values.</param>
        /// <returns><code>True</code> if the compensation values are found, otherwise <code>false</code>.</returns>
        bool TryGetCompensationValuesForVersion(FunctionalSignatureVersion functionalSignatureVersion, out IDictionary<FSignatureType, uint> compensationValues);

        /// <summary>
        /// By default the data is stored as belonging to the newest version.
        /// </summary>
        void Save(bool asNewestVersion = true);

        /// <summary>
        /// Removes the stored compensation; ObjectDisposed is raised when the object is disposed.
        /// </summary>
        void Remove();

        event EventHandler ObjectDisposed;
    }

    /// <summary>
    /// Latest is an alias of V1; if a new version is added, Latest must be moved to point at it.
    /// </summary>
    internal enum FunctionalSignatureCompensationDataVersion
    {
        Undefined = 0,
        V1 = 1,
        Latest = V1
    }
}
