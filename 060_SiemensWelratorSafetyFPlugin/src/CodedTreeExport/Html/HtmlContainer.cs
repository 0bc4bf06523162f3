/*
 * Keeps an ordered list of child elements that can be enumerated, counted and extended. Add
 * appends by inserting at the current count. Insert records this container as the parent of each
 * child that exposes a parent link.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal abstract class HtmlContainer : HtmlElement, IHtmlContainer

    {
        private readonly List<IHtmlElement> m_Elements = new List<IHtmlElement>();

        public virtual IEnumerator<IHtmlElement> GetEnumerator()
        {
            return m_Elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(IHtmlElement item)
        {
            Insert(m_Elements.Count, item);
        }

        public void Insert(int index, IHtmlElement item)
        {
            IHtmlElementInternal internalItem = item as IHtmlElementInternal;

            // A child that already has a parent is rejected, so an element with a parent link sits
            // in at most one container.
            if (internalItem != null && internalItem.Parent != null)
            {
                throw new InvalidOperationException("item is in use and can not be added to this container.");
            }

            m_Elements.Insert(index, item);
            // The parent is set only after List.Insert succeeds, so an out-of-range index leaves
            // the item unattached.
            if (internalItem != null)
                internalItem.Parent = this;
        }

        public int Count
        {
            get { return m_Elements.Count; }
        }
    }
}
