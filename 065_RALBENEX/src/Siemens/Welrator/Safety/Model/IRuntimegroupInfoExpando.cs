namespace Siemens.Welrator.Safety.Model
{
    public interface IRuntimegroupInfoExpando
    {
    }
}
