/*
 * Exposes what a visualizer reads from one signature part: its element name, a part signature with
 * its bit width, and text data. The signature and the data are each paired with a Has flag.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization
{
    /// <summary>
    /// an object that knows how to visualize itself
    /// </summary>
    internal interface IFSignaturePartVisualizable
    {
        string ElementName { get; }
        bool     HasPartSignature {get;}
        IFSignatureValue PartSignature { get;}
        FSignatureBitWidth BitWidth {get;}
        string Data { get; }
        bool   HasData {get;}
    }
}
