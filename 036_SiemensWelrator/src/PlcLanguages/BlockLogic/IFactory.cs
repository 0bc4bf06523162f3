/*
 * Creates a result from an initializer; the in and out variance let an implementation stand for
 * wider result or narrower initializer types.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IFactory<in TInitialiser, out TResult>
    {
        TResult Create(TInitialiser initialiser);
    }
}
