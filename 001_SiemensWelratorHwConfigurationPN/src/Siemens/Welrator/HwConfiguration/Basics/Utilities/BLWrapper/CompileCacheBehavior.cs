namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public class CompileCacheBehavior
    {
    }
}
