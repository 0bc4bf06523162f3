// Stand-in for the host framework: Siemens.Automation.CommonServices enum FileFormat, the format a message list is
// exported to a file in (IMessageList.ExportToFile). No caller here names a format, so none is listed.
namespace Siemens.Automation.CommonServices
{
    public enum FileFormat
    {
    }
}
