namespace Siemens.Welrator.Safety.InternalInterface.FOM.Internal
{
    public class FOMFeatures
    {
    }
}
