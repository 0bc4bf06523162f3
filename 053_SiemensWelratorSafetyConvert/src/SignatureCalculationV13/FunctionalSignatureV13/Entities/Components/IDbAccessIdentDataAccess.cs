/*
 * Adds data block access details to ident data: the DB name and a multi-instance flag.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal interface IDbAccessIdentDataAccess : IIdentDataAccess
    {
        string GetDbName();
        bool IsMultiInstAccess { get; }
    }
}
