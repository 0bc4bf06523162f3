namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    public interface ICardReader
    {
    }
}
