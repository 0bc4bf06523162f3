// Stands in for the host framework's object frame: the base of the generated attribute sets. Each
// attribute is a numbered slot of the set, kept on the object, so every set over one object sees the
// same values.
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Automation.ObjectFrame.Private
{
    public abstract class FixedAttributeSet : IAttributeSet
    {
        readonly CoreObjectInMemory m_CoreObject;
        readonly AttributeSetId m_AttributeSetId;

        protected FixedAttributeSet(ICoreObject coreObject, AttributeSetId attributeSetId)
        {
            m_CoreObject = (CoreObjectInMemory)coreObject;
            m_AttributeSetId = attributeSetId;
        }

        /// <summary>The set's id in the meta model.</summary>
        internal AttributeSetId AttributeSetId => m_AttributeSetId;

        /// <summary>The object the set's attributes belong to.</summary>
        public ICoreObject CoreObject => m_CoreObject;

        /// <summary>Objects in memory have no state to enter; the null result is a valid using target.</summary>
        protected IDisposable StateEnterForRead()
        {
            return null;
        }

        /// <summary>Reads a slot; a blob attribute (the generated property that reads it is of type CoreBlob) not written yet
        /// reads as an empty blob, as the framework's blob attributes are never null (021's ident container reads its payload
        /// so).</summary>
        protected object ProtectedGetAttribute(int index, [CallerMemberName] string attributeName = null)
        {
            return m_CoreObject.GetValue((m_AttributeSetId, index))
                ?? (attributeName != null && GetType().GetProperty(attributeName)?.PropertyType == typeof(CoreBlob) ? new CoreBlob() : null);
        }

        protected bool ProtectedGetAttributeBool(int index) => Get<bool>(index);

        protected byte ProtectedGetAttributeByte(int index) => Get<byte>(index);

        protected short ProtectedGetAttributeInt16(int index) => Get<short>(index);

        protected ushort ProtectedGetAttributeUInt16(int index) => Get<ushort>(index);

        protected int ProtectedGetAttributeInt32(int index) => Get<int>(index);

        protected uint ProtectedGetAttributeUInt32(int index) => Get<uint>(index);

        protected long ProtectedGetAttributeInt64(int index) => Get<long>(index);

        protected ulong ProtectedGetAttributeUInt64(int index) => Get<ulong>(index);

        protected string ProtectedGetAttributeString(int index) => Get<string>(index);

        protected DateTime ProtectedGetAttributeDateTime(int index) => Get<DateTime>(index);

        protected Guid ProtectedGetAttributeGuid(int index) => Get<Guid>(index);

        /// <summary>An enumeration's value as its underlying number (the generated code casts it back).</summary>
        protected int ProtectedGetAttributeEnumInt32(int index) => Convert.ToInt32(ProtectedGetAttribute(index));

        protected short ProtectedGetAttributeEnumInt16(int index) => Convert.ToInt16(ProtectedGetAttribute(index));

        protected byte ProtectedGetAttributeEnumByte(int index) => Convert.ToByte(ProtectedGetAttribute(index));

        /// <summary>An attribute that links to another object (a text, a referenced object).</summary>
        protected ICoreObject GetPropertyLink(int index) => (ICoreObject)ProtectedGetAttribute(index);

        /// <summary>Writes a slot; the change is reported under the name of the generated property that writes it.</summary>
        protected void ProtectedSetAttributeWithStateHandling(int index, object value, bool ignoreEqualValue, bool raiseAttributeEvents, bool normal, [CallerMemberName] string attributeName = null)
        {
            var attributeSet = new AttributeSetInfo(m_AttributeSetId, false);
            m_CoreObject.SetValue((m_AttributeSetId, index), value, new AttributeChange(attributeSet, new AttributeInfo(attributeSet, index, attributeName), attributeName));
        }

        T Get<T>(int index)
        {
            object value = ProtectedGetAttribute(index);
            return value == null ? default(T) : (T)value;
        }
    }
}
