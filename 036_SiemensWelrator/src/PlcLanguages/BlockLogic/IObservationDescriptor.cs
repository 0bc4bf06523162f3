namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The observation descriptor of the PLC languages (implemented by IInstanceObservationService, ILifetimeObservationDescriptor, ILinkObservationDescriptor).
    /// </summary>
    public interface IObservationDescriptor
    {

    }
}
