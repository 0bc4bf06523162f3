namespace Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView
{
    /// <summary>
    /// An entry of a property view's tree: its id is the path of the pages to it, the sections' ids joined by dots.
    /// </summary>
    public interface ITreeEntry
    {
        string Id { get; }
    }
}
