namespace Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework
{
    public interface IAdapterObject
    {
    }
}
