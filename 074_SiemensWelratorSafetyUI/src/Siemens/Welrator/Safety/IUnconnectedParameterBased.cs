namespace Siemens.Welrator.Safety
{
    public interface IUnconnectedParameterBased
    {
    }
}
