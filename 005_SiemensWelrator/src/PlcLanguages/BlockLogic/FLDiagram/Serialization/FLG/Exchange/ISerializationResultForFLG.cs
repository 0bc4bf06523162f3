/*
 * Returned by IFLGNetSerializer reads and writes: Error and Success flags plus a debugging
 * message.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    public interface ISerializationResultForFLG
    {
        bool Error { get; }
        bool Success { get; }
        string GetErrorMessageForDebugging();
    }
}
