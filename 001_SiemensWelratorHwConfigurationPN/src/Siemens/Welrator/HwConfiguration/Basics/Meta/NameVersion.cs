namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    public class NameVersion
    {
    }
}
