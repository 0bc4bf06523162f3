/*
 * Keys for ordering tag collections with OrderBy; None is zero.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    public enum TagAspect
    {
        None,
        Name,
        Type,
        Address,
        Comment,
        Memory,
    }
}
