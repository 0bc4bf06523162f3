namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public abstract class PropertyViewControllerBase
    {
    }
}
