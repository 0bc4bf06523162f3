namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// manages global references, gloabl db usage is a prime example on how to retrieve this referenceslist
    /// </summary>
    internal interface IGlobalReferenceHandler : IReferenceHandler
    {
        /// <summary>
        /// Gives the reference list kept for one global source, such as a global data block.
        /// </summary>
        IDedicatedReferenceHandler GetDedicatedReferenceList(string identifier);
    }
}
