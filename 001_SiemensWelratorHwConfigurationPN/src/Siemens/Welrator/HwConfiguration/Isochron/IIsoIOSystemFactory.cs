namespace Siemens.Welrator.HwConfiguration.Isochron
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Makes the isochronous view of an IO system of one kind.</summary>
    public interface IIsoIOSystemFactory
    {
        /// <summary>
        /// The isochronous view of <paramref name="ioSystem"/>; null where it isn't one of this kind, or, with
        /// <paramref name="isochronousOnly"/>, where it doesn't run isochronously.
        /// </summary>
        IIsoIOSystem CreateIsoIoSystem(ICoreObject ioSystem, bool isochronousOnly);
    }
}
