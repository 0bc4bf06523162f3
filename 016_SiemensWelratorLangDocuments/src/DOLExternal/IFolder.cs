namespace Siemens.Welrator.Lang.Documents.DOLExternal
{
    /// <summary>
    /// Represents folder which holds the document and other images, css, etc.
    /// </summary>
    public interface IFolder
    {
        /// <summary>
        /// Settable, so the folder can be redirected before writing.
        /// </summary>
        string Path { get; set; }
    }
}
