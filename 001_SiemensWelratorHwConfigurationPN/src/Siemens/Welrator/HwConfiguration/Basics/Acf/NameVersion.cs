namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    public class NameVersion
    {
    }
}
