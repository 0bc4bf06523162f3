using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// A BL property that reads and writes through the callbacks its service registered; a write that the
    /// validation or the set callback refuses leaves the value as it was.
    /// </summary>
    internal sealed class BLProperty<T> : IBLProperty<T>
    {
        private readonly GetBLPropertyCallback<T> m_Get;
        private readonly SetBLPropertyCallback<T> m_Set;
        private readonly Func<T, bool> m_Validate;

        internal BLProperty(string name, GetBLPropertyCallback<T> get, SetBLPropertyCallback<T> set, Func<T, bool> validate)
        {
            Name = name;
            m_Get = get;
            m_Set = set;
            m_Validate = validate;
        }

        public string Name { get; }

        public event BLPropertyChangedEventHandler<T> PropertyChanged;

        public T PropertyValue
        {
            get { return GetProperty(new AttributeAccessCode()); }
            set
            {
                if (m_Set == null)
                    throw new InvalidOperationException("The BL property " + Name + " can't be written.");
                if (m_Validate != null && !m_Validate(value))
                    return;
                T oldValue = PropertyValue;
                m_Set(value);
                RaiseChanged(oldValue);
            }
        }

        public T GetProperty(AttributeAccessCode accessCode)
        {
            return m_Get != null ? m_Get(accessCode) : default(T);
        }

        /// <summary>Tells the listeners the value changed (also when a property it depends on changed).</summary>
        internal void RaiseChanged(T oldValue)
        {
            PropertyChanged?.Invoke(this, new BLPropertyChangedEventArgs<T>(oldValue, PropertyValue));
        }
    }
}
