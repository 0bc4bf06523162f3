using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// A flag that is set for the time of a using block: <see cref="Set"/> sets it and the returned object
    /// resets it on dispose; <see cref="EnsureIsSet"/> resets on dispose only what it set itself.
    /// </summary>
    public sealed class Flag
    {
        public bool IsSet { get; private set; }

        public IDisposable Set()
        {
            IsSet = true;
            return new Resetter(this);
        }

        public IDisposable EnsureIsSet()
        {
            if (IsSet)
            {
                return new Resetter(null);
            }
            return Set();
        }

        public void Reset()
        {
            IsSet = false;
        }

        /// <summary>Whether the flag is set (a null flag counts as not set).</summary>
        public static implicit operator bool(Flag flag) => flag != null && flag.IsSet;

        private sealed class Resetter : IDisposable
        {
            private Flag m_Flag;

            public Resetter(Flag flag)
            {
                m_Flag = flag;
            }

            public void Dispose()
            {
                m_Flag?.Reset();
                m_Flag = null;
            }
        }
    }
}
