// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreTypeObjectAttributes, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreTypeObjectAttributes
    {
        /// <summary>The library type the object is an instance of; empty for none.</summary>
        System.Guid TypeObjectId { get; set; }
        /// <summary>The version of that type; empty for none.</summary>
        System.Guid VersionId { get; set; }
    }
}
