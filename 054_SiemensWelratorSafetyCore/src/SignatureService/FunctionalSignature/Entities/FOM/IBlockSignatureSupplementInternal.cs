/*
 * Internal supplement on an IFBlock that gives access to the block's know-how-protected functional
 * signature and to its functional signature compensation. Each has a Try form, which reports
 * presence through its bool result and out parameter, and a GetOrCreate form; the
 * know-how-protected signature also has a plain getter.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    internal interface IBlockSignatureSupplementInternal : IBlockSignatureSupplement, IFSupplementObject<IFBlock>
    {
        bool TryGetKnowHowProtectedFunctionalSignature(out IKnowHowProtectedFunctionalSignature knowHowProtectedFunctionalSignature);

        IKnowHowProtectedFunctionalSignature GetOrCreateKnowHowProtectedFunctionalSignature();

        IKnowHowProtectedFunctionalSignature GetKnowHowProtectedFunctionalSignature();

        IFunctionalSignatureCompensation GetOrCreateFunctionalSignatureCompensation();

        bool TryGetFunctionalSignatureCompensation(out IFunctionalSignatureCompensation functionalSignatureCompensation);
    }
}
