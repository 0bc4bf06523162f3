/*
 * Builds a filter that keeps objects of one type by full name, and gives it three forms: a
 * browsing filter, an XML element and a value for equality and hashing.
 */
using System.Xml;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Filters on the type of the offered objects.
    /// </summary>
    internal static class ObjectFilters
    {
        /// <summary>The objects of the type (by its full name), also where it is one of their base types.</summary>
        public static AutoCompletionFilter TargetType(string typeName)
        {
            // The name is not checked; a null name is stored as it is.
            return new TargetTypeObjectFilter(typeName);
        }

        private sealed class TargetTypeObjectFilter : AutoCompletionFilter
        {
            private readonly string m_TypeName;

            public TargetTypeObjectFilter(string typeName)
            {
                m_TypeName = typeName;
            }

            public override AutoCompletionFilterType Type => AutoCompletionFilterType.Complex;

            protected override IBrowsingFilter ToBrowsingFilterInternal()
            {
                // A new TargetTypeFilter each call, built from the stored name.
                return new TargetTypeFilter(m_TypeName);
            }

            public override void ToXml(XmlWriter writer)
            {
                writer.WriteStartElement("TargetType");
                // Writes e.g. an element TargetType with Name set to the stored type name.
                writer.WriteAttributeString("Name", m_TypeName);
                writer.WriteEndElement();
            }

            public override bool Equals(AutoCompletionFilter other)
            {
                var filter = other as TargetTypeObjectFilter;
                // Names compare by string ==, ordinal and case-sensitive; a filter of any other
                // class is never equal, even with the same name.
                return filter != null && filter.m_TypeName == m_TypeName;
            }

            public override int GetHashCode()
            {
                // A null name hashes to 0, consistent with Equals treating two null names as
                // equal.
                return m_TypeName?.GetHashCode() ?? 0;
            }
        }
    }
}
