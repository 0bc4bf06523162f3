using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ProtectionElements
{
    /// <summary>
    /// Base for a protection element tree; children keep insertion order and duplicates are kept.
    /// </summary>
    abstract class ProtectionElementBase : IProtectionElement
    {
        /// <summary>
        /// AsEnumerable keeps callers from casting back to modify the list through this property.
        /// </summary>
        public IEnumerable<IProtectionElement> Children { get { return m_Children.AsEnumerable(); } }

        public void AddProtectionElement(IProtectionElement protectionElement)
        {
            m_Children.Add(protectionElement);
        }

        public IEnumerable<T> GetProtectionElementsOfType<T>()
            where T : IProtectionElement
        {
            return m_Children.OfType<T>();
        }

        /// <summary>
        /// A leaf has nothing of its own to prepare; its children are initialized in insertion order.
        /// </summary>
        public virtual void Init()
        {
            foreach (IProtectionElement child in m_Children)
            {
                child.Init();
            }
        }

        /// <summary>
        /// Protects the children in insertion order; an element that codes values itself overrides this.
        /// </summary>
        public virtual void Protect()
        {
            foreach (IProtectionElement child in m_Children)
            {
                child.Protect();
            }
        }

        private readonly List<IProtectionElement> m_Children = new List<IProtectionElement>();
    }
}
