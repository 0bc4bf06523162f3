/*
 * Builds the skeleton of a page: an html tag holding head and then body, both exposed so callers
 * can add content. The head receives a title element with the given text, a date meta tag and a
 * generator meta tag.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal class HtmlDocument : HtmlTag, IHtmlDocument
    {
        public IHtmlContainer Head { get; }
        public IHtmlContainer Body { get; }

        public HtmlDocument(string title)
            : base("html", true)
        {
            Head = new HtmlTag("head", true);
            Body = new HtmlTag("body", true);

            Add(Head);
            Add(Body);

            HtmlText htmlTitleText = new HtmlText()
            {
                Text = title
            };

            IHtmlTag htmlTitle = new HtmlTag("title", true);
            htmlTitle.Add(htmlTitleText);

            Head.Add(htmlTitle);

            HtmlTag dateMeta = new HtmlTag("meta", true);
            dateMeta.Attributes["name"] = "date";
            // The UTC date and time are written in a culture-independent format.
            dateMeta.Attributes["content"] = System.DateTime.UtcNow.ToString("o", System.Globalization.CultureInfo.InvariantCulture);
            Head.Add(dateMeta);

            IHtmlTag generatorMeta = new HtmlTag("meta", true);
            generatorMeta.Attributes["name"] = "generator";
            // GetType returns the runtime type, so a subclass of HtmlDocument writes its own full
            // name here.
            generatorMeta.Attributes["content"] = GetType().FullName;
            Head.Add(generatorMeta);
        }
    }
}
