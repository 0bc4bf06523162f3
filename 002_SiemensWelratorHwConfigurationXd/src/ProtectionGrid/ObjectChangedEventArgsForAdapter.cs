/*
 * Carries one property change from PropertyContainer.SetValue to ObjectChanged subscribers: the
 * key of the changed slot, the new value and the adapter that received it. All three are fixed
 * when the object is constructed and can only be read afterwards.
 */
using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    public class ObjectChangedEventArgsForAdapter : EventArgs
    {
        #region Variables
        private object m_PropertyAdapterHashKey;
        private object m_Value;
        private IPropertyAdapter m_PropertyAdapter;
        #endregion Variables

        public ObjectChangedEventArgsForAdapter(object key, object value, IPropertyAdapter propAdapter)
        {
            m_PropertyAdapterHashKey = key;
            m_Value = value;
            m_PropertyAdapter = propAdapter;
        }

        /// <summary>
        /// PropertyContainer passes its integer slot index here, not the string key its hashtable
        /// uses.
        /// </summary>
        public object PropertyAdapterHashKey
        {
            get
            {
                return m_PropertyAdapterHashKey;
            }
        }

        /// <summary>
        /// Null when no adapter was stored at the changed slot.
        /// </summary>
        public IPropertyAdapter PropertyAdapter
        {
            get
            {
                return m_PropertyAdapter;
            }
        }

        public object Value
        {
            get
            {
                return m_Value;
            }
        }
    }
}
