/*
 * Builds a collapsible element of the given tag type with class expandableItem. It holds a span
 * for content that is always shown, followed by a div of class expandableContent. That div starts
 * hidden by an inline display: none style unless open is true.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html.CodedTreeViewerItems
{
    internal class HtmlExpandableItem : HtmlTag
    {
        public IHtmlContainer VisibleItems { get; }
        public IHtmlTag ExpandableItems { get; }

        public HtmlExpandableItem(string tagType, bool open = false) : base(tagType, true)
        {
            Attributes["class"] = "expandableItem";
            VisibleItems = new HtmlTag("span", true);
            ExpandableItems = new HtmlTag("div", true);
            ExpandableItems.Attributes["class"] = "expandableContent";
            if (open == false)
            {
                ExpandableItems.Attributes["style"] = "display: none";
            }
            Add(VisibleItems);
            Add(ExpandableItems);
        }
    }
}
