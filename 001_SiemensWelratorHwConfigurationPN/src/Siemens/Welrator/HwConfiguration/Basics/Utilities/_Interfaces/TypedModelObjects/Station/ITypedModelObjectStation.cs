namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station
{
    public interface ITypedModelObjectStation
    {
    }
}
