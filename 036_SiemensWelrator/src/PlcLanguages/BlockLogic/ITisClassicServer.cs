using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The classic TiS server (the one for S7 connections).
    /// </summary>
    public interface ITisClassicServer : ITisServer
    {
        /// <summary>
        /// Creates a buffer that orders the bytes of its values big endian when
        /// <paramref name="bigEndian"/> is set, little endian otherwise; it starts with
        /// <paramref name="initialSize"/> bytes and grows by <paramref name="growSize"/>.
        /// </summary>
        ITisEndianBuffer CreateEndianBuffer(bool bigEndian, int initialSize, int growSize);
    }
}
