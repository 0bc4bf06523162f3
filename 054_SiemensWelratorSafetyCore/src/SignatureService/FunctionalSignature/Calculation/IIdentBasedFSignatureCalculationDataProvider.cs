using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// An interface for calculating the functional signatures for functional elements
    /// that provides ident data (i.e hardware data).
    /// </summary>
    interface IIdentBasedFSignatureCalculationDataProvider : IFEFSignatureCalculationDataProvider
    {
        /// <summary>
        /// Gets the ident data.
        /// </summary>
        IIdentDataAccess GetIdentDataAccess();
    }
}
