using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Common.Attributes;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// IPlusLoadableDataBlockBinary interface
    /// </summary>
    public interface IPlusLoadableDataBlockBinary : IPlusLoadableBinary
    {
        /// <summary>
        /// InitialRetainBuffer - byte array
        /// </summary>
        byte[] InitialRetainBuffer { get; }

        /// <summary>
        /// Actual retain buffer - Corblob
        /// </summary>
        CoreBlob ActualRetainBuffer { get; }

        /// <summary>
        /// InnitialVolatileBuffer - byte array
        /// </summary>
        byte[] InitialVolatileBuffer { get; }

        /// <summary>
        /// Actual volatile buffer - Corblob
        /// </summary>
        CoreBlob ActualVolatileBuffer { get; }

        /// <summary>
        /// InitalClasicBuffer - byte array
        /// </summary>
        byte[] InitialClassicBuffer { get; }

        /// <summary>
        /// Actual classic buffer - Corblob
        /// </summary>
        CoreBlob ActualClassicBuffer { get; }

        /// <summary>
        /// Sets the initial state values of the LoadableDataBlock
        /// </summary>
        /// <param name="retainBuffer">retain buffer bytes</param>
        /// <param name="volatileBuffer">volatile buffer bytes</param>
        /// <param name="classicBuffer">classic buffer bytes</param>
        /// <returns>true on success</returns>
        bool SetValueInitialData(byte[] retainBuffer, byte[] volatileBuffer, byte[] classicBuffer);

        /// <summary>
        /// Sets the actual state values of the LoadableDataBlock
        /// </summary>
        /// <param name="retainBuffer">retain buffer bytes</param>
        /// <param name="volatileBuffer">volatile buffer bytes</param>
        /// <param name="classicBuffer">classic buffer bytes</param>
        bool SetValueActualData(byte[] retainBuffer, byte[] volatileBuffer, byte[] classicBuffer);

        /// <summary>
        /// Writes the new number straight into the binary; ushort limits it to 0..65535.
        /// </summary>
        void PatchBlockNumber(ushort number);
    }
}
