// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreTypeObjectAttributes, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreTypeObjectAttributes
    {
        System.Guid TypeObjectId { get; set; }
        System.Guid VersionId { get; set; }
    }
}
