namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Migration
{
    /// <summary>
    /// The polymorphic part for graph of the PLC languages (named by PolymorphicPart).
    /// </summary>
    public interface IPolymorphicPartForGraph
    {
    }
}
