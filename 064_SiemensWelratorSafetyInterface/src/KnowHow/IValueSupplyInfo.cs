namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IValueSupplyInfo
    {
    }
}
