namespace Siemens.Welrator.Lang.Compare.DOLExternal
{
    /// <summary>
    /// A compare entity that stands for a document (compare extensions take it as their entity kind).
    /// </summary>
    public interface ISplDocumentCompareEntity : ISplCompareEntity
    {
    }
}
