// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface
// IExtOnlineBlockHeader: the extended header of a block read from a device (its family, name and producer, as
// stored there: NUL-padded, and its checksum).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IExtOnlineBlockHeader
    {
        string Family { get; }

        string Name { get; }

        string Producer { get; }

        int CheckSum { get; }
    }
}
