namespace Siemens.Welrator.Safety
{
    public interface IGlobalAccessWrapper
    {
    }
}
