// Stand-in for the host framework: the rows of a grid, as commands read them.
namespace Siemens.Automation.CommonServices.GenericBrowser.Extensions
{
    public interface IRowAccess : System.Collections.IEnumerable
    {
        /// <summary>The number of rows.</summary>
        int Count { get; }
    }
}
