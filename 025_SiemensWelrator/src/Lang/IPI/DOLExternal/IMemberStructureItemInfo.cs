namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// The information about a member of a structure that the IPI gives (e.g. to the member structure data view).
    /// </summary>
    public interface IMemberStructureItemInfo
    {
    }
}
