namespace Siemens.Welrator.Lang.Tags.DOLExternal.Compile
{
    /// <summary>
    /// Compile data of the tags for one software target (see <see cref="ITagService.GetTagCompileService"/>).
    /// </summary>
    public interface ITagCompileService
    {
    }
}
