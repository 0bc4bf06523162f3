// Stands in for the host framework's object frame: the property container an object serves as its core service, which
// offers the properties of the business logics that extend it (IPropertyContainerExtender, as a PLC data type's logic).
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class CorePropertyContainerInMemory : IPropertyContainer
    {
        readonly IList<IPropertyContainerExtender> m_Extenders;

        internal CorePropertyContainerInMemory(IList<IPropertyContainerExtender> extenders)
        {
            m_Extenders = extenders;
        }

        public event EventHandler ObjectChanged
        {
            add
            {
                foreach (IPropertyContainerExtender extender in m_Extenders)
                {
                    extender.ObjectChanged += value;
                }
            }
            remove
            {
                foreach (IPropertyContainerExtender extender in m_Extenders)
                {
                    extender.ObjectChanged -= value;
                }
            }
        }

        public IList<string> Properties => m_Extenders.SelectMany(extender => extender.Properties).Distinct().ToList();

        /// <summary>The adapter of the first extender that has the property; null where none has it.</summary>
        public IPropertyAdapter this[string name] => m_Extenders.Select(extender => extender[name]).FirstOrDefault(adapter => adapter != null);
    }
}
