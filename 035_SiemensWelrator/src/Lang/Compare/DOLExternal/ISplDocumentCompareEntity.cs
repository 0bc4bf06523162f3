using Siemens.Welrator.Lang.Platform.DOLExternal.Navigation;

namespace Siemens.Welrator.Lang.Compare.DOLExternal
{
    /// <summary>
    /// A compare entity that stands for a document (compare extensions take it as their entity kind).
    /// </summary>
    public interface ISplDocumentCompareEntity : ISplCompareEntity
    {
        /// <summary>The navigator over the document's items of the given kind; false where the document holds no such kind.</summary>
        bool TryGetNavigator<T>(out INavigator<T> navigator);
    }
}
