namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// can handle mixed sig types groups for flx
    /// and just non mixed for fmx as fmx is an irregular case
    /// </summary>
    interface IFSignatureTypeGroupMappings
    {
        /// <summary>
        /// Answers whether a signature type belongs to a group.
        /// </summary>
        bool IsSignatureTypeInGroup(FSignatureType signatureType, FSignatureTypeGroup signatureTypeGroup);

        /// <summary>
        /// Every group maps to exactly one order algorithm.
        /// </summary>
        FSignatureOrderAlgorithm GetOrderAlgorithm(FSignatureTypeGroup signatureTypeGroup);
    }
}
