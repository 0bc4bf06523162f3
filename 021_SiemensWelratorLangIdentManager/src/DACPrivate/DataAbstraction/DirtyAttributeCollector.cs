/*
 * Collects dirty enum flags by handing the wrapped delegate a callback that appends each flag the
 * delegate reports to a new list.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    internal class DirtyAttributeCollector
    {
        private readonly Action<Action<Enum>> m_DoActionWithDirtyAttributes;

        private List<Enum> m_DirtyAttributes;

        public DirtyAttributeCollector(Action<Action<Enum>> doActionWithDirtyAttributes)
        {
            m_DoActionWithDirtyAttributes = doActionWithDirtyAttributes;
        }

        /// <summary>
        /// Collects all <see cref="Enum"/> flags which are currently marked dirty.
        /// </summary>
        public IList<Enum> GetDirtyAttributes()
        {
            // A fresh list is created on every call, so lists returned earlier do not change
            // later, and a delegate that reports nothing yields an empty list.
            m_DirtyAttributes = new List<Enum>();
            m_DoActionWithDirtyAttributes.Invoke(AddDirtyAttributesToList);
            return m_DirtyAttributes;
        }

        private void AddDirtyAttributesToList(Enum dirtyAttributes)
        {
            m_DirtyAttributes.Add(dirtyAttributes);
        }
    }
}
