using Siemens.Automation.ObjectFrame.Meta;

namespace  Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Link Observation interface
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TResult"></typeparam>
    public interface ILinkObservationDescriptor<out T, out TResult> : IObservationDescriptor<T>
        where T : IObservationDescriptor<T>
        where TResult : IObservationDescriptor<T>
    {
        /// <summary>
        /// Adds the link.
        /// </summary>
        /// <param name="linkChangeDescription">The link change description.</param>
        /// <returns></returns>
        TResult AddLink(ILinkChangeDescription linkChangeDescription);
    }
}
