namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    public class UploadSlaveDescriptor
    {
    }
}
