namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public interface ICompileCacheBehavior
    {
    }
}
