namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks
{
    public class SdbInterpreterRaw
    {
    }
}
