namespace Siemens.Welrator.Lang.Loader.LoadableAccess.DOLExternal
{
    /// <summary>
    /// A loadable: what the loadable builders produce from the AS objects of a download, as the transformations hand it on.
    /// </summary>
    public class Loadable
    {
    }
}
