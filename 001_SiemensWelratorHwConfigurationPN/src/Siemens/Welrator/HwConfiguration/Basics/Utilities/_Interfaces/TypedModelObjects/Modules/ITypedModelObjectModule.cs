namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules
{
    public interface ITypedModelObjectModule
    {
    }
}
