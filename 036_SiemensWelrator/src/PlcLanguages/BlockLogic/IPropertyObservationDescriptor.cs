/*
 * Adds property descriptions to an observation descriptor; AddProperty yields a TResult that is
 * itself an IObservationDescriptor<T>.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IPropertyObservationDescriptor<out T, out TResult> : IObservationDescriptor<T>
        where T : IObservationDescriptor<T>
        where TResult : IObservationDescriptor<T>
    {
        TResult AddProperty(IPropertyDescription propertyDescription);
    }
}
