namespace Siemens.Welrator.Lang.OOC
{
    /// <summary>
    /// The kinds of block property that BlockPropertyAttribute marks.
    /// </summary>
    public enum BlockPropertyKind
    {
        BlockProperty
    }
}
