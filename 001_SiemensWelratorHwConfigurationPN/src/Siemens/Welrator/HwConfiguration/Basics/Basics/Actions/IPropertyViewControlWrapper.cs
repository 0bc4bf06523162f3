namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The control that shows a property view controller's pages.</summary>
    public interface IPropertyViewControlWrapper
    {
        /// <summary>Shows the object's values again.</summary>
        void UpdatePropertyView();
    }
}
