namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>A changed attribute of an object, as a notification of the hardware configuration tells it.</summary>
    public interface IAttributeChangeHwcn
    {
        string AttributeName { get; }
    }
}
