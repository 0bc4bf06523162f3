namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness
{
    public class OpennessUtilities
    {
    }
}
