namespace Siemens.Welrator.HwConfiguration.Basics.BasicServices.ToolFrameServices
{
    public class BidirectionalAddressMappingController
    {
    }
}
