namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// The external XML of a GRAPH sequence that an IGraphXMLAdapter adapts for its block (no caller here reads or fills
    /// it yet).
    /// </summary>
    public class SequenceExternalXmlContainer
    {
    }
}
