namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters
{
    public class EnableSharedThinPropertyAdapter
    {
    }
}
