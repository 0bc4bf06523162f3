/*
 * Narrows DB access ident data with a flag that tells whether the member is global.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IDbMemberIdentDataAccess : IDbAccessIdentDataAccess
    {
        bool IsGlobal { get; }
    }
}
