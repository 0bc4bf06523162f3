namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// The lib block type, as its users build and read it.
    /// </summary>
    public class LibBlockType
    {
    }
}
