// Stands in for the host framework's text list service: the text lists of a controller by their number.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public interface ITextListService
    {
        /// <summary>The text list of the number under the controller; null if there is none and create is false.</summary>
        ITextList GetTextList(ICoreObject controller, int number, bool create);
    }
}
