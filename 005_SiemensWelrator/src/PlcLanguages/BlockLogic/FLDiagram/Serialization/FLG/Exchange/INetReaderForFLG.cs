/*
 * Built by FactoryMethodForNetReaderType from error feedback and a data target; Read runs it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    public interface INetReaderForFLG
    {
        bool Read();
    }
}
