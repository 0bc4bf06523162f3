namespace Siemens.Welrator.Safety.Interface
{
    public class AbstractCoreAdapter
    {
    }
}
