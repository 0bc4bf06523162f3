/*
 * Computes the Accessibility of the tag it was obtained for through
 * ITagService.GetTagStructureService.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Structure
{
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

    public interface ITagStructureService
    {
        Accessibility EvaluateAccessibility();
    }
}
