/*
 * A validity flag that starts as given and becomes false for good on Dispose;
 * SimpleSafeAttributeChange reads it to gate old-value access.
 */
using System;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class InvalidationHandle : IDisposable
    {
        private bool m_IsValid;

        public bool IsValid
        {
            get { return m_IsValid; }
        }

        public InvalidationHandle(bool isValid)
        {
            m_IsValid = isValid;
        }

        public void Dispose()
        {
            m_IsValid = false;
        }
    }
}
