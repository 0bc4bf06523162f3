namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    public class ConnectedBlockNrTypeBlockNrType
    {
    }
}
