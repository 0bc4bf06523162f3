namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    /// <summary>
    /// <para>
    /// Describes the interface of the event arguments which are used to notify if one or more FailsafeObjects changed.
    /// </para>
    /// </summary>
    /// <typeparam name="T">
    /// <para>
    /// Describes the generic type of <see cref="IFailsafeObjectChangedEventArgs{T}.ChangedRawObject"/>.
    /// </para>
    /// </typeparam>
    public interface IFailsafeObjectChangedEventArgs<out T> : IFailsafeObjectChangedEventArgs
    {
        /// <summary>
        /// Native object that changed; covariant, so a more specific type can be read through a
        /// base type argument.
        /// </summary>
        T ChangedRawObject { get; }
    }
}
