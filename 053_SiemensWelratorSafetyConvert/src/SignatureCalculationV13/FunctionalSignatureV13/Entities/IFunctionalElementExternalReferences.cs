namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Represents a functional element which has references to external sources (global dbs, resources)
    /// </summary>
    internal interface IFunctionalElementExternalReferences
    {
        IDedicatedReferenceHandler DedicatedReferenceHandler { get; }
    }
}
