namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    public interface IFUdtConverter
    {
    }
}
