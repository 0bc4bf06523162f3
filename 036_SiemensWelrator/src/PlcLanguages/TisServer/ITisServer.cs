namespace Siemens.Welrator.PlcLanguages.TisServer {

    using Siemens.Automation.OnlineAccess.OnlineInterface;

    /// <summary>
    /// Interface to a TiS server (the classic one for S7 connections, the plus one for OMS connections):
    /// it makes the devices and the address, value and buffer objects of its jobs.
    /// </summary>
    public interface ITisServer {

        /// <summary>
        /// Creates the device object for an open connection.
        /// </summary>
        ITisDevice CreateDevice(IConnection connection);

        ITisCodeAddress CreateCodeAddress();

        ITisDataAddress CreateDataAddress();

        ITisValue CreateTisValue();

        /// <summary>
        /// Creates a buffer that orders the bytes of its values little endian when
        /// <paramref name="littleEndian"/> is set, big endian otherwise.
        /// </summary>
        ITisEndianBuffer CreateEndianBuffer(bool littleEndian);
    }
}
