/*
 * Keys for ordering global constant collections with OrderBy; None is zero.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    public enum GlobalConstantAspect
    {
        None,
        Name,
        Type,
        Value,
        Comment,
    }
}
