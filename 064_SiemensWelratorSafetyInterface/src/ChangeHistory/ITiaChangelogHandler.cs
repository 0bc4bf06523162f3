/*
 * Declares an empty interface; implementers take on no members through it.
 */
namespace Siemens.Welrator.Safety.Interface.ChangeHistory
{
    public interface ITiaChangelogHandler
    {
    }
}
