namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public class BlobCreator
    {
    }
}
