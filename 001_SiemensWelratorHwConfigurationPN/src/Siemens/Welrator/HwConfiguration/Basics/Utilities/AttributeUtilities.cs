namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public static class AttributeUtilities
    {
    }
}
