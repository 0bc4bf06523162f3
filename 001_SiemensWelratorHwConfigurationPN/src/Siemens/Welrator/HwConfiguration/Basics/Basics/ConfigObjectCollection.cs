/*
 * Holds the configuration objects the facade returns for a set of core objects. When an owner and
 * relation are given, it also keeps that owner's links in step with the list. The constructors
 * fill the list directly, so the starting items create no links and raise no events. After that,
 * inserts, replacements, removals and clears go through the overridden Collection<T> hooks: each
 * hook checks the list is writable, then changes the owner's links, then the list, and then raises
 * CollectionChanged once per object touched.
 */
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

        /// <summary>
        /// A null sequence gives an empty list, and the read-only flag is set only after filling,
        /// so a read-only list can still start with items.
        /// </summary>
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
            // In the other constructor the owner stays null, so that list never touches any links.
            m_Owner = owner;
            m_Relation = relation;
        }

        /// <summary>Adds the configuration object of the core object.</summary>
        public void AddCoreObject(ICoreObject coreObject)
        {
            Add(m_Facade.GetConfigObject(coreObject));
        }

        public void AddRange(IEnumerable<IConfigObject> configObjects)
        {
            // Each object goes through Add, so it is linked and reported on its own, and if one
            // fails, those before it stay added.
            foreach (IConfigObject configObject in configObjects)
            {
                Add(configObject);
            }
        }

        public event ConfigObjectEventHandler CollectionChanged;

        /// <summary>
        /// These overloads pass the wrapper's configuration object to the base member.
        /// </summary>
        public void Add(IConfigBase item) => base.Add(item?.ConfigObject);

        public bool Contains(IConfigBase item) => base.Contains(item?.ConfigObject);

        public bool Remove(IConfigBase item) => base.Remove(item?.ConfigObject);

        public int IndexOf(IConfigBase item) => base.IndexOf(item?.ConfigObject);

        public void Insert(int index, IConfigBase item) => base.Insert(index, item?.ConfigObject);

        public void Dispose()
        {
            // Links already made are kept, and only later changes are refused.
            m_IsReadOnly = true;
        }

        protected override void InsertItem(int index, IConfigObject item)
        {
            CheckWritable();
            // The link is made before the item is stored, so a link that fails leaves the list
            // unchanged.
            m_Owner?.AddLink(m_Relation, item.CoreObject);
            base.InsertItem(index, item);
            OnCollectionChanged(item);
        }

        protected override void SetItem(int index, IConfigObject item)
        {
            CheckWritable();
            if (m_Owner != null)
            {
                m_Owner.RemoveLink(m_Relation, this[index].CoreObject);
                m_Owner.AddLink(m_Relation, item.CoreObject);
            }
            IConfigObject replaced = this[index];
            base.SetItem(index, item);
            OnCollectionChanged(replaced);
            OnCollectionChanged(item);
        }

        protected override void RemoveItem(int index)
        {
            CheckWritable();
            IConfigObject removed = this[index];
            m_Owner?.RemoveLink(m_Relation, removed.CoreObject);
            base.RemoveItem(index);
            OnCollectionChanged(removed);
        }

        protected override void ClearItems()
        {
            CheckWritable();
            m_Owner?.RemoveLinks(m_Relation);
            // The items are copied before clearing so each one can still be reported afterwards,
            // while RemoveLinks drops the relation's links in one call.
            List<IConfigObject> removed = new List<IConfigObject>(this);
            base.ClearItems();
            removed.ForEach(OnCollectionChanged);
        }

        private void OnCollectionChanged(IConfigObject configObject)
        {
            CollectionChanged?.Invoke(this, new ConfigObjectEventArgs(configObject, null, false));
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
