/*
 * Exposes a list of property adapters to a custom control by numbered slot and reports each
 * accepted write through the ObjectChanged event. Adapters are stored in a hashtable under their
 * list position as a string, such as "0" and "1", and both SetValue and the string indexer look
 * them up by that key. SetValue writes the value into the adapter at that slot and then raises
 * ObjectChanged with an ObjectChangedEventArgsForAdapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    internal class PropertyContainer : IPropertyContainer
    {
        #region Variables
        /// <summary>
        /// The upper limit on slot indexes that SetValue accepts, set apart from how many adapters
        /// were actually supplied.
        /// </summary>
        private const int c_MaxPropertyCount = 30;
        private Hashtable m_PropertyAdapterHashtable = new Hashtable();
        #endregion Variables

        public event EventHandler ObjectChanged;

        public PropertyContainer(IList<IPropertyAdapter> propertyAdapters)
        {
            int index = 0;
            foreach(IPropertyAdapter propertyAdapter in propertyAdapters)
            {
                m_PropertyAdapterHashtable.Add(index.ToString(), propertyAdapter);
                index++;
            }
        }

        public bool SetValue(int index, string value)
        {
            // Outside 0 to 29 the call returns false and raises no event. Inside that range it
            // returns true even when the slot is empty: with three adapters, SetValue(5, "x")
            // writes nothing but still raises ObjectChanged with a null adapter.
            if(index < 0 || index >= c_MaxPropertyCount)
            {
                return false;
            }

            IPropertyAdapter propertyAdapter = null;
            if(m_PropertyAdapterHashtable.Contains(index.ToString()))
            {
                propertyAdapter = m_PropertyAdapterHashtable[index.ToString()] as IPropertyAdapter;
                if(propertyAdapter != null)
                {
                    propertyAdapter.PropertyValue = value;
                }
            }

            ObjectChangedEventArgsForAdapter args = new ObjectChangedEventArgsForAdapter(index, value, propertyAdapter);
            OnObjectChanged(args);
            return true;
        }

        public virtual void OnObjectChanged(EventArgs args)
        {
            // A null args value suppresses the event.
            if(ObjectChanged != null && args != null)
            {
                ObjectChanged(this, args);
            }
        }

        /// <summary>
        /// Keys are decimal slot numbers, so this["1"] returns the second adapter and any other
        /// name returns null.
        /// </summary>
        public IPropertyAdapter this[string name]
        {
            get
            {
                if(m_PropertyAdapterHashtable.Contains(name))
                {
                    return m_PropertyAdapterHashtable[name] as IPropertyAdapter;
                }
                return null;
            }
        }

        IList<string> IPropertyContainer.Properties
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Replacing the table changes what SetValue and the indexer find, and they match only
        /// entries stored under decimal string keys.
        /// </summary>
        public Hashtable PropertyAdapterHashtable
        {
            get
            {
                return m_PropertyAdapterHashtable;
            }
            set
            {
                m_PropertyAdapterHashtable = value;
            }
        }
    }
}
