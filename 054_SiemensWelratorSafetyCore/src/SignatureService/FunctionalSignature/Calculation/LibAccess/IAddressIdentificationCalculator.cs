using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ErrorsAndWarnings;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    /// <summary>
    /// This interface groups the results for accesses etc in addresses in step7
    /// it is not only a single purpose just for the functional signature
    /// </summary>
    internal interface IAddressIdentificationCalculator
    {
        /// <summary>
        /// Derives an address identification value from simple access ident data.
        /// </summary>
        IFSignatureValue GetAddressIdentification(ISimpleAccessIdentDataAccess simpleAccessIdentDataAccess);
    }
}
