namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>A property view that can be told to show its object's values again.</summary>
    public interface IPropertyViewUpdate
    {
        void UpdatePropertyView();
    }
}
