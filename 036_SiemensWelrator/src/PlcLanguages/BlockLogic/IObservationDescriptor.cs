namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A descriptor of what an observation watches; T is the descriptor type itself, so descriptor
    /// builders can chain (extended by ILifetimeObservationDescriptor and ILinkObservationDescriptor).
    /// </summary>
    public interface IObservationDescriptor<out T>
    {
    }
}
