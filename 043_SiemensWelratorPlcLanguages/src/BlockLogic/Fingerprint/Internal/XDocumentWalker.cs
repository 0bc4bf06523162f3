#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

#endregion Using Directives

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Internal
{
    /// <summary>
    /// Walker implementation for a XDocument.
    /// Walks recursively on the .net's XDocument hierarchy in document order, flattening the recurrence,
    /// and invokes OnElement on the callback before processing the attributes of that element.
    /// 
    /// Sorts the attributes of each element by their local name to guarantee a reproducible order.
    /// </summary>
    public class XDocumentWalker : IXmlWalker
    {
        // The document to traverse.
        private readonly XDocument m_Document;

        /// <summary>
        /// Creates a new <see cref="XDocumentWalker"/>.
        /// </summary>
        /// <param name="document">A XML document being passed.</param>
        public XDocumentWalker(XDocument document)
        {
            // Only the reference is checked here; a document with no root element still gets past
            // this check.
            m_Document = document ?? throw new ArgumentNullException("document");
        }

        /// <inheritdoc />
        public void Walk(IXmlWalkerCallback callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            // The flat sequence is lazy, so elements are produced while the callbacks run.
            var elements = GetFlatElements(m_Document.Root);

            foreach (var element in elements)
            {
                // Each element is reported before any of its attributes, and both come before any
                // child element.
                callback.OnElement(new XmlWalkerElement(element));

                // Ordered by local name only, so the namespace is ignored; the sort is stable, so
                // attributes with the same local name keep their document order.
                var attributes = element.Attributes().OrderBy(attr => attr.Name.LocalName);

                foreach (var attribute in attributes)
                {
                    callback.OnAttribute(new XmlWalkerAttribute(attribute));
                }
            }
        }

        /// <summary>
        /// Pre-order depth-first: a parent comes before its children, and siblings keep document
        /// order.
        /// </summary>
        private static IEnumerable<XElement> GetFlatElements(XElement root)
        {
            // Return this root element...
            yield return root;

            // Now iterate over its child elements
            foreach (var element in root.Elements())
            {
                // And enumerate all of the elements and their children
                foreach (var childElement in GetFlatElements(element))
                {
                    // Each nesting level adds one more iterator, so yielding a deep element goes
                    // through every enclosing level and the cost grows with depth.
                    yield return childElement;
                }
            }
        }

        /// <summary>
        /// A wrapper around a <see cref="XElement"/> implementing <see cref="IXmlWalkerElement"/> specifically
        /// for <see cref="XDocumentWalker"/>; provides unified access to its local name,
        /// its value (through <see cref="Text"/>) and the element itself.
        /// </summary>
        private class XmlWalkerElement : IXmlWalkerElement
        {
            private readonly XElement m_Element;

            /// <inheritdoc />
            public string Name => m_Element.Name.LocalName;

            /// <inheritdoc />
            public string Text => m_Element.Value;

            /// <inheritdoc />
            public object Element => m_Element;

            /// <summary>
            /// Creates a new <see cref="XmlWalkerElement"/>;
            /// asserts that the passing element is not null.
            /// </summary>
            /// <param name="element">A valid <see cref="XElement"/>.</param>
            public XmlWalkerElement(XElement element)
            {
                // Name is the local name only, so elements that differ only by namespace look the
                // same to the callback.
                m_Element = element ?? throw new ArgumentNullException(nameof(element));
            }
        }

        /// <summary>
        /// A wrapper around a <see cref="XAttribute"/> implementing <see cref="IXmlWalkerAttribute"/> specifically
        /// for <see cref="XDocumentWalker"/>; provides unified access to its local name
        /// and its value (through <see cref="Value"/>).
        /// </summary>
        private class XmlWalkerAttribute : IXmlWalkerAttribute
        {
            /// <summary>
            /// Name is the local name, which matches the key the walker sorts attributes by.
            /// </summary>
            private readonly XAttribute m_Attribute;

            /// <inheritdoc />
            public string Name => m_Attribute.Name.LocalName;

            /// <inheritdoc />
            public string Value => m_Attribute.Value;

            /// <summary>
            /// Creates a new <see cref="XmlWalkerAttribute"/>.
            /// Asserts that the passing attribute is not null.
            /// </summary>
            /// <param name="attribute">The <see cref="XAttribute"/></param>
            public XmlWalkerAttribute(XAttribute attribute)
            {
                m_Attribute = attribute ?? throw new ArgumentNullException(nameof(attribute));
            }
        }

        public delegate void OnElement(XElement element);

        public delegate void OnAttribute(XAttribute attribute);
    }
}
