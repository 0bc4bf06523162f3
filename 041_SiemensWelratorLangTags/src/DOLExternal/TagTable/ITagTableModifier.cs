/*
 * Renames a tag table through SetName, which returns a bool.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.TagTable
{
    public interface ITagTableModifier
    {
        bool SetName(string name);
    }
}
