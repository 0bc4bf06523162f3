namespace Siemens.Welrator.Safety
{
    public interface IDataBlockInformationProvider
    {
    }
}
