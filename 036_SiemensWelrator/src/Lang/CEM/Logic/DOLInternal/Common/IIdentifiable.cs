/*
 * The out modifier makes TId covariant, so an IIdentifiable<string> can be used where an
 * IIdentifiable<object> is expected.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Common
{
    public interface IIdentifiable<out TId>
    {
        TId Id { get; }
    }
}
