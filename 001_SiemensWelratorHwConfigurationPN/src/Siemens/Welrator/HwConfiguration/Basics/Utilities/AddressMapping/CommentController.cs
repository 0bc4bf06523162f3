namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    public class CommentController
    {
    }
}
