namespace Siemens.Welrator.HwConfiguration.Basics.IntItf
{
    public class AcfPnBasicPort
    {
    }
}
