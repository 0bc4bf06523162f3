// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreTypeObjectAttributes, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreTypeObjectAttributes : IAttributeSet
    {
        /// <summary>The id of the library type the object is an instance of (empty for none).</summary>
        System.Guid TypeObjectId { get; set; }

        /// <summary>The id of the type's version (empty for none).</summary>
        System.Guid VersionId { get; set; }
    }
}
