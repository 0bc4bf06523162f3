namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters.Interfaces
{
    public abstract class SimpleAdapterBase
    {
    }
}
