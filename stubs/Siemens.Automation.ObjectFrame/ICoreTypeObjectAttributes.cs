// Stands in for the host framework's Siemens.Automation.ObjectFrame interface ICoreTypeObjectAttributes, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreTypeObjectAttributes : IAttributeSet
    {
        /// <summary>The library type the object is a version of.</summary>
        System.Guid TypeObjectId { get; set; }

        /// <summary>The library type's version the object is.</summary>
        System.Guid VersionId { get; set; }
    }
}
