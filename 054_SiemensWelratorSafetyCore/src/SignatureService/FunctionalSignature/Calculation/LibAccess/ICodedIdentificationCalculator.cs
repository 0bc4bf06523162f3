/*
 * Works on a simple access ident: computes its coded identification value, tells whether it
 * targets F-periphery, and finds the F module behind it.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    internal interface ICodedIdentificationCalculator
    {
        IFSignatureValue GetCodedIdentification(ISimpleAccessIdentDataAccess identDataAccess);

        bool IsFPeriphery(ISimpleAccessIdentDataAccess identDataAccess);

        IFModule FindModule(ISimpleAccessIdentDataAccess identDataAccess);
    }
}
