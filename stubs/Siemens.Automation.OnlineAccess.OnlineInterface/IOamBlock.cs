// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IOamBlock, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamBlock
    {
        int Number { get; }

        /// <summary>The block's header as the device keeps it; null where it was not read.</summary>
        IOnlineBlockHeader Header { get; }

        IExtOnlineBlockHeader ExtHeader { get; }

        /// <summary>The block's whole binary (header, code, additional info, stack segment).</summary>
        byte[] LoadableBinary { get; }
    }
}
