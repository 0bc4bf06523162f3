// Stand-in for the host framework: Siemens.Automation.DataExchange.Export enum DocumentInfoOptions, which document
// information an export writes beside the objects (none or all).
namespace Siemens.Automation.DataExchange.Export
{
    public enum DocumentInfoOptions
    {
        None,
        All
    }
}
