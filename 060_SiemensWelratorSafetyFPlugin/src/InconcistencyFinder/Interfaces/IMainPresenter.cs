/*
 * An interface with no members, so implementing it asks nothing of a class.
 */
namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    public interface IMainPresenter
    {
    }
}
