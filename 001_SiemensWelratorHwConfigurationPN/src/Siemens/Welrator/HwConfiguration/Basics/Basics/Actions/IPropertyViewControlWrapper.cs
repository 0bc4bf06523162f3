namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The control that shows a property view controller's pages.</summary>
    public interface IPropertyViewControlWrapper
    {
        /// <summary>Shows the object's values again.</summary>
        void UpdatePropertyView();

        /// <summary>Shows or hides the pages (tree nodes) of the ids.</summary>
        void SetVisiblePages(string[] pageIds, bool visible);

        /// <summary>Shows or hides the section of the id.</summary>
        void SetVisible(bool visible, string sectionId);
    }
}
