// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IEpromS7BlocksDrive, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IEpromS7BlocksDrive
    {
        /// <summary>The blocks on the memory card in the drive.</summary>
        IOamBlockDirectory Blocks { get; }

        /// <summary>Whether the drive still answers: 0 where it does, else an error code.</summary>
        uint Ping();

        /// <summary>The state of the drive (e.g. already attached to another client).</summary>
        OamState State { get; }
    }
}
