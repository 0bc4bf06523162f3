using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    /// <summary>
    /// Describes an element which encapsulates the actual source element and extends/masks it with information
    /// </summary>
    internal interface IMaskedSourceElement
    {
        GateType UnderlyingGateType { get; }
    }
}
