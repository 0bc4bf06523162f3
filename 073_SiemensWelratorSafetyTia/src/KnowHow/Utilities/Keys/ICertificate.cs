namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
    public interface ICertificate
    {
    }
}
