/*
 * Represents an element with a checked, lower-case tag name, a mutable attribute dictionary and
 * children inherited from HtmlContainer. It also carries a flag that lets the printer add a
 * newline after it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal class HtmlTag : HtmlContainer, IHtmlTag
    {
        private static readonly Regex s_HtmlTagRegex = new Regex("^[a-zA-Z0-9_]+$");

        public HtmlTag(string tagType, bool mayFollowWithBlank)
        {
            // Only one or more ASCII letters, digits or underscores pass, so an empty name or one
            // such as my-tag throws.
            if (!s_HtmlTagRegex.IsMatch(tagType))
                throw new ArgumentOutOfRangeException("tagType");

            // Names are stored lower-cased, so DIV and div produce the same tag.
            TagType = tagType.ToLowerInvariant();
            Attributes = new Dictionary<string, string>();
            MayFollowWithBlank = mayFollowWithBlank;
        }

        public string TagType { get; }
        public IDictionary<string, string> Attributes { get; }

        public bool MayFollowWithBlank { get; }

        public override TResult Visit<TIn, TResult>(IHtmlVisitor<TIn, TResult> visitor, TIn data)
        {
            return visitor.Accept(data, this);
        }
    }
}
