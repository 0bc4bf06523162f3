namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public abstract class BLServiceBase
    {
    }
}
