namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public abstract class ConfigServiceBase<T>
    {
    }
}
