namespace Siemens.Welrator.Lang.BlockInterface.DOLExternal
{
    /// <summary>
    /// How a tag can be reached (see <c>ITagStructureService.EvaluateAccessibility</c>). Callers keep
    /// the highest value of a structure's members, so InputOutput, the widest, stands last.
    /// </summary>
    public enum Accessibility
    {
        Undefined,
        InputOutput,
        // Members the callers name that this copy lacked.
        Internal = 2,
        NotDefined = 3,
        Private = 4,
        Protected = 5,
        Public = 6,
        ReadWrite = 7,
        VISIBILITY_UNKNOWN = 8,
        VISIBLE_IN_PARENT = 9,
    }
}
