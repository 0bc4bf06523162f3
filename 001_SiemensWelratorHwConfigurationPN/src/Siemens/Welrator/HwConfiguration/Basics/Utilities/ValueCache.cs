using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// A value computed on first use and kept until <see cref="Invalidate"/>; with caching off it is computed
    /// on every use. <see cref="ImposeValue"/> puts a value in place without computing it.
    /// </summary>
    public class ValueCache<T>
    {
        private readonly Func<T> m_Calculate;

        private T m_Value;

        public ValueCache(Func<T> calculate, bool cachingEnabled = true)
        {
            m_Calculate = calculate ?? throw new ArgumentNullException(nameof(calculate));
            CachingEnabled = cachingEnabled;
        }

        /// <summary>Whether a computed value is kept; turning it off forgets the kept value.</summary>
        public bool CachingEnabled
        {
            get { return m_CachingEnabled; }
            set
            {
                m_CachingEnabled = value;
                if (!value)
                {
                    Invalidate();
                }
            }
        }

        private bool m_CachingEnabled;

        public bool IsValueCached { get; private set; }

        public T Value
        {
            get
            {
                if (IsValueCached)
                {
                    return m_Value;
                }
                T value = m_Calculate();
                if (CachingEnabled)
                {
                    m_Value = value;
                    IsValueCached = true;
                }
                return value;
            }
        }

        /// <summary>Keeps the value as if it had been computed.</summary>
        public void ImposeValue(T value)
        {
            m_Value = value;
            IsValueCached = true;
        }

        public void Invalidate()
        {
            m_Value = default(T);
            IsValueCached = false;
        }
    }
}
