/*
 * Filters the objects offered for auto-completion and turns the filters into the browsing
 * library's filters. And, Or and the operators fold constant operands as a filter is built, so a
 * result only wraps operands that are not constants. The Type of each filter drives that folding,
 * Matches on a constant filter, and the true/false operators behind && and ||. AttributeFilter is
 * its own browsing filter: MatchesFilter reads one property of the object, and ToXml writes the
 * same test as an element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// A filter over the objects offered for auto-completion: constant true or false, a test of one
    /// attribute, or And/Or/Not of filters. Filters combine with &amp;, |, ! (and &amp;&amp;, ||), where the
    /// constants fold away; the rest converts into the browsing library's filters.
    /// </summary>
    internal abstract class AutoCompletionFilter : IEquatable<AutoCompletionFilter>
    {
        /// <summary>
        /// True and False mark constant filters; AttributeFilter reports Complex, so the folding in
        /// And, Or and ! never removes it.
        /// </summary>
        public abstract AutoCompletionFilterType Type { get; }

        /// <summary>The browsing filter this stands for; null for a constant filter.</summary>
        public IBrowsingFilter ToBrowsingFilter()
        {
            return ToBrowsingFilterInternal();
        }

        protected abstract IBrowsingFilter ToBrowsingFilterInternal();

        /// <summary>Whether the object passes the filter (a constant filter passes all or none).</summary>
        public bool Matches(IBrowsable browsable)
        {
            IBrowsingFilter filter = ToBrowsingFilter();
            // When there is no browsing filter, the answer rests on Type alone, so a True filter
            // passes even a null browsable.
            return filter == null ? Type == AutoCompletionFilterType.True : filter.MatchesFilter(browsable);
        }

        public abstract void ToXml(XmlWriter writer);

        /// <summary>
        /// Comparing Type alone makes two constants of the same value equal; AttributeFilter
        /// overrides this to compare its fields as well.
        /// </summary>
        public virtual bool Equals(AutoCompletionFilter other)
        {
            return other != null && other.Type == Type;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AutoCompletionFilter);
        }

        /// <summary>
        /// Hashing Type alone stays consistent with the base Equals: filters that compare equal
        /// always share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode();
        }

        #region combining

        /// <summary>
        /// Lets a bool stand as an operand, so filter &amp; false folds through And into a False
        /// filter.
        /// </summary>
        public static implicit operator AutoCompletionFilter(bool value)
        {
            return new BooleanValueFilter(value);
        }

        public static AutoCompletionFilter operator &(AutoCompletionFilter left, AutoCompletionFilter right)
        {
            // Going through And lets constants fold: a & true returns a itself, not a wrapper
            // around it.
            return And(new[] { left, right });
        }

        public static AutoCompletionFilter operator |(AutoCompletionFilter left, AutoCompletionFilter right)
        {
            return Or(new[] { left, right });
        }

        public static AutoCompletionFilter operator !(AutoCompletionFilter filter)
        {
            // Constants are negated in place; any other filter is wrapped in a NotFilter.
            switch (filter.Type)
            {
                case AutoCompletionFilterType.True:
                    return new BooleanValueFilter(false);
                case AutoCompletionFilterType.False:
                    return new BooleanValueFilter(true);
                default:
                    return new NotFilter(filter);
            }
        }

        /// <summary>
        /// Together with operator false and &amp;, this enables &amp;&amp;: a &amp;&amp; b runs as
        /// false(a) ? a : a &amp; b, so b is skipped only when a is the constant False; for a
        /// Complex a, both operators return false and &amp; always runs.
        /// </summary>
        public static bool operator true(AutoCompletionFilter filter)
        {
            return filter.Type == AutoCompletionFilterType.True;
        }

        public static bool operator false(AutoCompletionFilter filter)
        {
            return filter.Type == AutoCompletionFilterType.False;
        }

        /// <summary>All filters must match; no filter at all matches everything.</summary>
        public static AutoCompletionFilter And(IEnumerable<AutoCompletionFilter> filters)
        {
            // ToList gives a new list, so RemoveAll below leaves the caller's sequence untouched.
            List<AutoCompletionFilter> operands = filters.ToList();
            // One False decides the result: And([a, false, b]) is False without looking at a or b.
            if (operands.Any(filter => filter.Type == AutoCompletionFilterType.False))
            {
                return new BooleanValueFilter(false);
            }
            // True operands add nothing to a conjunction; And([true, a]) returns a itself, and
            // And([true]) or an empty list returns True.
            operands.RemoveAll(filter => filter.Type == AutoCompletionFilterType.True);
            return operands.Count == 0 ? new BooleanValueFilter(true)
                : operands.Count == 1 ? operands[0]
                : new AndFilter(operands);
        }

        /// <summary>One of the filters must match; no filter at all matches nothing.</summary>
        public static AutoCompletionFilter Or(IEnumerable<AutoCompletionFilter> filters)
        {
            List<AutoCompletionFilter> operands = filters.ToList();
            // Mirrors And: one True decides, Falses are dropped, and Or([false, false]) becomes
            // False.
            if (operands.Any(filter => filter.Type == AutoCompletionFilterType.True))
            {
                return new BooleanValueFilter(true);
            }
            operands.RemoveAll(filter => filter.Type == AutoCompletionFilterType.False);
            return operands.Count == 0 ? new BooleanValueFilter(false)
                : operands.Count == 1 ? operands[0]
                : new OrFilter(operands);
        }

        #endregion

        #region attributes

        public static AutoCompletionAttribute<T> Attribute<T>(string attributeId)
        {
            return new AutoCompletionAttribute<T>(attributeId);
        }

        public static AutoCompletionStringAttribute StringAttribute(string attributeId)
        {
            return new AutoCompletionStringAttribute(attributeId);
        }

        /// <summary>An attribute of the offered objects, by its id ("attribute set type.attribute"), to filter on.</summary>
        public class AutoCompletionAttribute<T>
        {
            internal AutoCompletionAttribute(string attributeId)
            {
                AttributeId = attributeId ?? throw new ArgumentNullException(nameof(attributeId));
            }

            public string AttributeId { get; }

            /// <summary>The objects whose attribute has this value.</summary>
            public AutoCompletionFilter Is(T value)
            {
                // The value keeps its type here, so MatchesFilter compares a non-text value with
                // object.Equals instead of as text, always case-sensitively.
                return new AttributeFilter(AttributeId, "Is", value, CaseSensitivity.Sensitive);
            }

            /// <summary>The objects whose attribute, as text, starts with the value's text (a number 1 matches 1, 10, 123).</summary>
            public AutoCompletionFilter StartsWith(T value, CaseSensitivity caseSensitivity)
            {
                // The value becomes invariant text first, so StartsWith(1.5, …) tests the prefix
                // "1.5" whatever the current culture.
                return new AttributeFilter(AttributeId, "StartsWith", Convert.ToString(value, CultureInfo.InvariantCulture), caseSensitivity);
            }
        }

        /// <summary>A text attribute, compared as a whole, at its start or anywhere.</summary>
        public class AutoCompletionStringAttribute : AutoCompletionAttribute<string>
        {
            internal AutoCompletionStringAttribute(string attributeId) : base(attributeId)
            {
            }

            public AutoCompletionFilter Is(string value, CaseSensitivity caseSensitivity)
            {
                return new AttributeFilter(AttributeId, "Is", value, caseSensitivity);
            }

            public AutoCompletionFilter StartsWith(string value, CaseSensitivity caseSensitivity)
            {
                return new AttributeFilter(AttributeId, "StartsWith", value, caseSensitivity);
            }

            public AutoCompletionFilter Contains(string value, CaseSensitivity caseSensitivity)
            {
                return new AttributeFilter(AttributeId, "Contains", value, caseSensitivity);
            }
        }

        /// <summary>Tests one attribute of an object: equal to a value, or (for text) starting with or containing it.</summary>
        private sealed class AttributeFilter : AutoCompletionFilter, IBrowsingFilter
        {
            private readonly string m_AttributeId;
            /// <summary>
            /// One of "Is", "StartsWith" or "Contains" as the factory methods pass it; it picks the
            /// comparison in MatchesFilter and names the element in ToXml.
            /// </summary>
            private readonly string m_Operation;
            private readonly object m_Value;
            private readonly CaseSensitivity m_CaseSensitivity;

            public AttributeFilter(string attributeId, string operation, object value, CaseSensitivity caseSensitivity)
            {
                m_AttributeId = attributeId;
                m_Operation = operation;
                m_Value = value;
                m_CaseSensitivity = caseSensitivity;
            }

            public override AutoCompletionFilterType Type => AutoCompletionFilterType.Complex;

            protected override IBrowsingFilter ToBrowsingFilterInternal()
            {
                // Returning itself means the browser calls MatchesFilter of this object directly.
                return this;
            }

            public override void ToXml(XmlWriter writer)
            {
                // Writes one element, e.g. <StartsWith Attribute="Set.Name" Value="ab"
                // Case="Insensitive" />; a non-text value is written as invariant text.
                writer.WriteStartElement(m_Operation);
                writer.WriteAttributeString("Attribute", m_AttributeId);
                writer.WriteAttributeString("Value", Convert.ToString(m_Value, CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Case", m_CaseSensitivity.ToString());
                writer.WriteEndElement();
            }

            public override bool Equals(AutoCompletionFilter other)
            {
                var filter = other as AttributeFilter;
                return filter != null && filter.m_AttributeId == m_AttributeId && filter.m_Operation == m_Operation &&
                    Equals(filter.m_Value, m_Value) && filter.m_CaseSensitivity == m_CaseSensitivity;
            }

            public override int GetHashCode()
            {
                // Case sensitivity is left out of the hash; filters that differ only in it still
                // pass apart in Equals.
                return m_AttributeId.GetHashCode() ^ m_Operation.GetHashCode() ^ (m_Value?.GetHashCode() ?? 0);
            }

            public bool MatchesFilter(IBrowsable browsable)
            {
                if (browsable == null)
                {
                    return false;
                }
                // The object's property is named by the attribute id, or by the attribute name after its set's name.
                var container = browsable as Siemens.Automation.Basics.DataBinding.IPropertyContainer;
                // For "Set.Name", the property "Set.Name" is tried first, then "Name"; for an id
                // without a dot, LastIndexOf gives -1 and the same name is tried twice. An object
                // that is no property container gives no adapter, and so a null value.
                var adapter = container?[m_AttributeId] ?? container?[m_AttributeId.Substring(m_AttributeId.LastIndexOf('.') + 1)];
                object actual = adapter?.PropertyValue;
                // A typed Is compares boxed values with object.Equals, so the types must agree as
                // well: an int 5 does not equal a long 5.
                if (m_Operation == "Is" && !(m_Value is string))
                {
                    return Equals(actual, m_Value);
                }
                string text = actual == null ? null : Convert.ToString(actual, CultureInfo.InvariantCulture);
                string value = m_Value as string;
                // A missing attribute matches only a null value, and a null value matches only a
                // missing attribute, whatever the operation.
                if (text == null || value == null)
                {
                    return text == value;
                }
                // Ordinal comparison keeps the result independent of the current culture.
                StringComparison comparison = m_CaseSensitivity == CaseSensitivity.Insensitive
                    ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                switch (m_Operation)
                {
                    case "StartsWith":
                        return text.StartsWith(value, comparison);
                    case "Contains":
                        return text.IndexOf(value, comparison) >= 0;
                    default:
                        // Reached for "Is" with a text value: the whole text must match.
                        return string.Equals(text, value, comparison);
                }
            }

            public IBrowsingFilter Clone()
            {
                // Builds a new filter from the same fields, so it compares equal to this one.
                return new AttributeFilter(m_AttributeId, m_Operation, m_Value, m_CaseSensitivity);
            }
        }

        #endregion
    }
}
