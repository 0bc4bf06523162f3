namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    public interface IMultipleDlcStorage
    {
    }
}
