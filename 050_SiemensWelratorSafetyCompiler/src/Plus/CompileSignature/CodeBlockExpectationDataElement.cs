/*
 * Holds one named piece of compile-signature expectation data, either as a tree of child elements
 * or as a flat list of strings. The build-as-tree flag set at construction picks the mode. In tree
 * mode AddChild stores the child; in flat mode it merges the child's values into this element and
 * drops the child. The value list is created lazily by Values and AddFlatValues, so HasValues
 * stays false until a value is actually added.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;

    internal class CodeBlockExpectationDataElement : ICodeBlockExpectationDataElement
    {
        public CodeBlockExpectationDataKind DataKind { get; }
        public string Name { get; }
        public bool HasContent => HasValues || HasChildren;
        public bool HasChildren => m_Children != null && m_Children.Any();
        public bool HasValues => m_Values != null && m_Values.Any();

        /// <summary>
        /// Creates an empty list on first read so callers never see null; this does not make
        /// HasValues true.
        /// </summary>
        public IEnumerable<string> Values
        {
            get
            {
                if (m_Values == null)
                {
                    m_Values = new List<string>();
                }

                return m_Values;
            }
        }

        private readonly IList<ICodeBlockExpectationDataElement> m_Children;
        private List<string> m_Values;
        private readonly bool m_BuildAsTree;

        public CodeBlockExpectationDataElement(string name, CodeBlockExpectationDataKind dataKind, bool buidAsTree)
        {
            Name = name;
            DataKind = dataKind;
            m_BuildAsTree = buidAsTree;
            m_Children = new List<ICodeBlockExpectationDataElement>();
        }

        public CodeBlockExpectationDataElement(string name, CodeBlockExpectationDataKind dataKind, IEnumerable<string> values, bool buidAsTree) : this(name, dataKind,
            buidAsTree)
        {
            // The values are copied into a new list, so later changes to the caller's sequence do
            // not reach this element.
            m_Values = new List<string>(values);
        }

        public void AddChild(ICodeBlockExpectationDataElement childElement)
        {
            if (childElement == null)
            {
                throw new ArgumentNullException(nameof(childElement));
            }

            if (m_BuildAsTree)
            {
                if (HasValues)
                {
                    throw new InvalidOperationException("Element has been initialized with values. An element can either be composed of other elements or flat having values only.");
                }

                m_Children.Add(childElement);
            }
            else
            {
                // In flat mode a child without values is ignored; when it has values, only its
                // strings are kept, appended in their order.
                if (childElement.HasValues)
                {
                    AddFlatValues(childElement.Values);
                }
            }
        }

        private void AddFlatValues(IEnumerable<string> values)
        {
            if (m_Values == null)
            {
                m_Values = new List<string>();
            }

            m_Values.AddRange(values);
        }

        /// <summary>
        /// Throws rather than returning an empty sequence, so callers are expected to check
        /// HasChildren before calling.
        /// </summary>
        public IEnumerable<ICodeBlockExpectationDataElement> GetChildren()
        {
            if (HasChildren)
            {
                return m_Children;
            }

            throw new InvalidOperationException("Element has no children. Ask \"HasChildren\" before accessing this method.");
        }
    }
}
