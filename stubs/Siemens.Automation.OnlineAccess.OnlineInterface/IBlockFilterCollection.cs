// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface interface IBlockFilterCollection:
// the filters, created by the collection itself, with which a device's block directory is read.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IBlockFilterCollection
    {
        IBlockFilter CreateFilter(OamBlockType blockType);
        IBlockFilter CreateFilter(OamBlockType blockType, int firstNumber, int lastNumber);
        void Add(IBlockFilter filter);
        /// <summary>The number of filters added.</summary>
        int Count { get; }
    }
}
