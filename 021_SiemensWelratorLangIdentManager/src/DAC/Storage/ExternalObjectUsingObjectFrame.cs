/*
 * Wraps a required, non-null core object behind IExternalObject and hands it back unchanged
 * through Get. Equality and hashing delegate to the wrapped object, so two wrappers around equal
 * objects compare equal and hash alike, which lets wrappers serve as dictionary keys or be
 * compared in sets.
 */
using System;

using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Automation.ObjectFrame;


namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class ExternalObjectUsingObjectFrame : IExternalObject
    {
        private readonly ICoreObject m_ExternalObject;

        public ExternalObjectUsingObjectFrame(ICoreObject externalObject)
        {
            if (externalObject == null)
                throw new ArgumentNullException("externalObject");

            m_ExternalObject = externalObject;
        }

        public ICoreObject Get()
        {
            return m_ExternalObject;
        }

        private bool Equals(ExternalObjectUsingObjectFrame other)
        {
            // Static object.Equals copes with null fields and then calls the wrapped object's own
            // Equals.
            return Equals(m_ExternalObject, other.m_ExternalObject);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is ExternalObjectUsingObjectFrame && Equals((ExternalObjectUsingObjectFrame)obj);
        }

        public override int GetHashCode()
        {
            return (m_ExternalObject) != null ? m_ExternalObject.GetHashCode() : 0;
        }
    }
}
