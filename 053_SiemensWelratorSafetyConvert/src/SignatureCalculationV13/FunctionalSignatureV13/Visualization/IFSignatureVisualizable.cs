namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization
{
    /// <summary>
    /// an object that knows how to visualize itself
    /// </summary>
    internal interface IFSignatureVisualizable
    {
        /// <summary>
        /// Signature type and reference type together classify the element for display.
        /// </summary>
        FSignatureType SigType { get; }
        FReferenceType RefType { get; }
        string Name { get; }
    }
}
