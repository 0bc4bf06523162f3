using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// This calculator helps/is required by the IBlockCalculators
    /// Since various blocks technically are resolved with their udt's 
    /// these calculators are needed to create an relevant and not recursive interface signature
    ///
    /// warning - runtime significant preparation is requiered by IBlockInterfaceFSignatureCalculationDataProvider:
    ///     - ResolveStorages
    ///     - ResolveStartAndCommentValues
    /// The previous called methods must ensure startValues are filled which are required by this calculators
    /// </summary>
    internal interface IBlockInterfaceSignatureCalculator
    {
        /// <summary>
        /// Invokes calculation of interface
        /// </summary>
        /// <param name="crcCalculator">used calc for calc</param>
        /// <param name="block">block which interface sig to calc</param>
        /// <param name="fSignatureTypeGroup">used signature group</param>
        /// <returns>calculated value</returns>
        IFSignatureValue CalculateInterfaceSignature(IFSignatureCrc crcCalculator, IFBlock block, FSignatureTypeGroup fSignatureTypeGroup);
    }
}
