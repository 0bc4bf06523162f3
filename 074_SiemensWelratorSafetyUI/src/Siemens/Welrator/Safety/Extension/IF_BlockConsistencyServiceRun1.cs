namespace Siemens.Welrator.Safety.Extension
{
    public interface IF_BlockConsistencyServiceRun1
    {
    }
}
