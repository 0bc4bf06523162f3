/*
 * Exposes an element's title as a core-text attribute and its comment as core text.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IContainCoreText
    {
        CoreTextAttribute GetTitleAsCoreTextAttribute();

        ICoreText GetCommentAsCoreText();
    }
}
