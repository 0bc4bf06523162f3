using Siemens.Automation.ObjectFrame.Meta;

namespace  Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Lifetime Observation interface
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TResult"></typeparam>
    public interface ILifetimeObservationDescriptor<out T, out TResult> : IObservationDescriptor<T>
        where T : IObservationDescriptor<T>
        where TResult : IObservationDescriptor<T>
    {
        /// <summary>
        /// Adds the created.
        /// </summary>
        /// <returns></returns>
        TResult AddCreated();
        /// <summary>
        /// Adds the deleted.
        /// </summary>
        /// <returns></returns>
        TResult AddDeleted();

        /// <summary>
        /// Sets the type of the instance.
        /// </summary>
        /// <param name="instanceType">Type of the instance.</param>
        /// <returns></returns>
        TResult SetInstanceType(CoreObjectInstanceTypes instanceType);
    }
}
