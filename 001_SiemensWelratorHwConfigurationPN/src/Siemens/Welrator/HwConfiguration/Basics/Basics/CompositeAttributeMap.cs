namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public class CompositeAttributeMap
    {
    }
}
