namespace Siemens.Welrator.HwConfiguration.Isochron
{
    /// <summary>Tells whether an object of the isochronous mode (e.g. an IO system) runs isochronously.</summary>
    public interface IIsochronInfo
    {
        bool IsIsochronEnabled();
    }
}
