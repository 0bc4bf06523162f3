/*
 * Contract for periphery reached through simple ident data access: its identification value, the
 * F-module behind it, and whether it is F-periphery; the signatures mirror
 * ICodedIdentificationCalculator, with GetFModule in place of FindModule.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    internal interface IPeripheryIdentificationAccessor
    {
        IFSignatureValue GetPeripheryIdentification(ISimpleAccessIdentDataAccess identDataAccess);
        IFModule GetFModule(ISimpleAccessIdentDataAccess identDataAccess);
        bool IsFPeriphery(ISimpleAccessIdentDataAccess identDataAccess);
    }
}
