namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// The kind of block a library type document holds (its name is the composition the import goes to).
    /// </summary>
    public enum LibBlockType
    {
        UDT,
        FBOrFC,
    }
}
