// Stand-in for the host framework: Siemens.Automation.ObjectFrame interface ICoreTextCategory, as the parts name it:
// the attribute set of a text category (the kind of a text object, e.g. a comment that spans several lines).
namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreTextCategory : IAttributeSet
    {
        bool IsMultiLine { get; set; }

        /// <summary>Whether the texts of the category are formatted text.</summary>
        bool IsFormatted { get; set; }
    }
}
