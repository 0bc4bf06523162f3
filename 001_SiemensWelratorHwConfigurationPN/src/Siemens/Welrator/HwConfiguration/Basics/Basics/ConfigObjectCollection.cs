using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// A list of configuration objects of the facade; a read-only one refuses changes. It serves as the objects
    /// linked through a relation too: adding or removing one then links or unlinks it.
    /// </summary>
    public sealed class ConfigObjectCollection : Collection<IConfigObject>, IConfigObjectCollection, IConfigLinkCollection
    {
        private readonly HwcnBasicsFacade m_Facade;
        private readonly ICoreObject m_Owner;
        private readonly RelationId m_Relation;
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

        /// <summary>The objects <paramref name="owner"/> links to through the relation; changes of the list link and unlink them.</summary>
        internal ConfigObjectCollection(HwcnBasicsFacade facade, ICoreObject owner, RelationId relation, IEnumerable<ICoreObject> linkedObjects)
            : this(facade, linkedObjects, false)
        {
            m_Owner = owner;
            m_Relation = relation;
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
            m_Owner?.AddLink(m_Relation, item.CoreObject);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, IConfigObject item)
        {
            CheckWritable();
            if (m_Owner != null)
            {
                m_Owner.RemoveLink(m_Relation, this[index].CoreObject);
                m_Owner.AddLink(m_Relation, item.CoreObject);
            }
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            CheckWritable();
            m_Owner?.RemoveLink(m_Relation, this[index].CoreObject);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            CheckWritable();
            m_Owner?.RemoveLinks(m_Relation);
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
