namespace Siemens.Welrator.HwConfiguration.Basics.Browsing
{
    public class CompositeAttributeMap
    {
    }
}
