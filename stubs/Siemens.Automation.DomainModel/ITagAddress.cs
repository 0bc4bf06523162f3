// Stands in for the host framework's Siemens.Automation.DomainModel interface ITagAddress, as the PLC languages name it:
// the attribute set of a tag's address, the address as written and its parts as queries compare them.
namespace Siemens.Automation.DomainModel
{
    public interface ITagAddress : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>The address as it is written (e.g. "%MW10").</summary>
        string LogicalAddress { get; }

        /// <summary>The tag's local identifier in its controller.</summary>
        uint LocalIdentifier { get; }

        /// <summary>The address area (input, output, memory ...).</summary>
        int Part4 { get; }

        /// <summary>The bit number.</summary>
        int Part6 { get; }

        /// <summary>The byte number.</summary>
        int Part7 { get; }

        /// <summary>The width of the access.</summary>
        int Part8 { get; }
    }
}
