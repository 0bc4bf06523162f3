namespace Siemens.Welrator.Safety.Interface.Utilities
{
    public interface IFailsafeBrowsableFactory
    {
    }
}
