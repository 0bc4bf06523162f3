/*
 * A covariant observation descriptor that adds a TRef description and returns a TResult, which
 * must itself be an observation descriptor of T.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ITRefDescriptor<out T, out TResult> : IObservationDescriptor<T>
        where T : IObservationDescriptor<T>
        where TResult : IObservationDescriptor<T>
    {
        TResult AddTRefDescription(TRefDescription trefDescription);
    }
}
