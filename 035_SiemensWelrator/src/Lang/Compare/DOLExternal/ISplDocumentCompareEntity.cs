namespace Siemens.Welrator.Lang.Compare.DOLExternal
{
    public interface ISplDocumentCompareEntity
    {
    }
}
