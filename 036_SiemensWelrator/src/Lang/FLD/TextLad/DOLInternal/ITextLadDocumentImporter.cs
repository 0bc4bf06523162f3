namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal
{
    /// <summary>
    /// The text lad document importer, as its users call it.
    /// </summary>
    public interface ITextLadDocumentImporter
    {
    }
}
