namespace Siemens.Welrator.Safety.Interface.FOM.Internal
{
    public class ImageResourceLocation
    {
    }
}
