// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IBlockFilter: one filter
// (a block type, optionally a range of block numbers) for reading the block directory of a device.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IBlockFilter
    {
    }
}
