/*
 * Builds a tag whose class is hovercommon followed by the key, so key k1 yields class "hovercommon
 * k1"; a title attribute is set only for a non-empty title.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html.CodedTreeViewerItems
{
    internal class HtmlHovermatchItem : HtmlTag
    {
        public HtmlHovermatchItem(string tagType, string key, string title = "")
            : base(tagType, true)
        {
            this.Attributes["class"] = "hovercommon " + key;

            if (string.IsNullOrEmpty(title) == false)
            {
                this.Attributes["title"] = title;
            }
        }
    }
}
