namespace Siemens.Welrator.Safety.Interface.FOM.Internal
{
    public interface ISummaryState
    {
    }
}
