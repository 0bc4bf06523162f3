using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// A list of configuration objects of the facade; a read-only one refuses changes. It serves as the objects
    /// linked through a relation too.
    /// </summary>
    public sealed class ConfigObjectCollection : Collection<IConfigObject>, IConfigObjectCollection, IConfigLinkCollection
    {
        private readonly HwcnBasicsFacade m_Facade;
        private bool m_IsReadOnly;

        internal ConfigObjectCollection(HwcnBasicsFacade facade, IEnumerable<ICoreObject> coreObjects, bool isReadOnly)
        {
            m_Facade = facade;
            foreach (ICoreObject coreObject in coreObjects ?? Enumerable.Empty<ICoreObject>())
            {
                Items.Add(facade.GetConfigObject(coreObject));
            }
            m_IsReadOnly = isReadOnly;
        }

        /// <summary>Adds the configuration object of the core object.</summary>
        public void AddCoreObject(ICoreObject coreObject)
        {
            Add(m_Facade.GetConfigObject(coreObject));
        }

        public void Add(IConfigBase item) => base.Add(item?.ConfigObject);

        public bool Contains(IConfigBase item) => base.Contains(item?.ConfigObject);

        public bool Remove(IConfigBase item) => base.Remove(item?.ConfigObject);

        public int IndexOf(IConfigBase item) => base.IndexOf(item?.ConfigObject);

        public void Insert(int index, IConfigBase item) => base.Insert(index, item?.ConfigObject);

        public void Dispose()
        {
            m_IsReadOnly = true;
        }

        protected override void InsertItem(int index, IConfigObject item)
        {
            CheckWritable();
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, IConfigObject item)
        {
            CheckWritable();
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            CheckWritable();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            CheckWritable();
            base.ClearItems();
        }

        private void CheckWritable()
        {
            if (m_IsReadOnly)
            {
                throw new NotSupportedException("The collection of configuration objects is read-only.");
            }
        }
    }
}
