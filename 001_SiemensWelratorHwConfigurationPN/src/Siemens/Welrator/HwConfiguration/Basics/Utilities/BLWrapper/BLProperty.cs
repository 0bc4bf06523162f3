using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    /// <summary>
    /// A BL property that reads and writes through the callbacks its service registered; a write that the
    /// validation or the set callback refuses leaves the value as it was.
    /// </summary>
    internal class BLProperty<T> : IBLProperty<T>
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

        /// <summary>A caller is done with the property; it stays with its service, which lets it go when disposed.</summary>
        public void Dispose()
        {
        }

        /// <summary>Tells the listeners the value changed (also when a property it depends on changed).</summary>
        internal void RaiseChanged(T oldValue)
        {
            PropertyChanged?.Invoke(this, new BLPropertyChangedEventArgs<T>(oldValue, PropertyValue));
        }
    }

    /// <summary>A BL property whose values are checked by the callback its service registered; a value is taken where the check gives its default result.</summary>
    internal sealed class BLProperty<T, V> : BLProperty<T>, IBLProperty<T, V>
    {
        private readonly ValidateBLPropertyCallback<T, V> m_Check;

        internal BLProperty(string name, GetBLPropertyCallback<T> get, SetBLPropertyCallback<T> set, ValidateBLPropertyCallback<T, V> check)
            : base(name, get, set, check == null ? (Func<T, bool>)null : value => System.Collections.Generic.EqualityComparer<V>.Default.Equals(check(value), default(V)))
        {
            m_Check = check;
        }

        public V Validate(T value)
        {
            return m_Check != null ? m_Check(value) : default(V);
        }
    }
}
