namespace Siemens.Welrator.Lang.Tags.DOLExternal
{
    /// <summary>
    /// The software target whose tag compile data <see cref="ITagService.GetTagCompileService"/> serves.
    /// </summary>
    public interface ISoftwareTarget
    {
    }
}
