/*
 * Element that makes a call through an instance DB and exposes the ident data of that DB.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IInstanceDBCallUser
    {
        IIdentDataAccess CallInstanceDBDataAccess { get; }
    }
}
