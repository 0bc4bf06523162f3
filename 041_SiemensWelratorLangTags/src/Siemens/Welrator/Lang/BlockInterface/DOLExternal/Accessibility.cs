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
    }
}
