namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeAccessControlProviderListener
    {
    }
}
