using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    /// <summary>
    /// Einfache Stackimplementierung zum abarbeiten des AwlSrc IDB Dokumentes
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class MyStack<T> : IEnumerable<T>
    {
        public void Push(T item)
        {
            m_Items.Add(item);
        }

        /// <summary>
        /// Popping an empty stack does nothing.
        /// </summary>
        public void Pop()
        {
            if (m_Items.Count > 0)
            {
                m_Items.RemoveAt(m_Items.Count - 1);
            }
        }

        /// <summary>
        /// Removes the second-to-last item; with fewer than two items it does nothing.
        /// </summary>
        public void PopPreviousBeforeLast()
        {
            if (m_Items.Count > 1)
            {
                m_Items.RemoveAt(m_Items.Count - 2);
            }
        }

        /// <summary>
        /// Enumerates from bottom to top, which ConstructKey relies on to build keys outside-in.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        private readonly List<T> m_Items = new List<T>();
    }
}
