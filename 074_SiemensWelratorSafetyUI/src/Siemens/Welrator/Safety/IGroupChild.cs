namespace Siemens.Welrator.Safety
{
    public interface IGroupChild
    {
    }
}
