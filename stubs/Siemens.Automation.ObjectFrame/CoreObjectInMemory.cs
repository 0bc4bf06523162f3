// Stands in for the host framework's object frame: an object of the model as the core context keeps it,
// its attribute values held in memory by attribute set and slot.
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class CoreObjectInMemory : ICoreObject
    {
        readonly Dictionary<(AttributeSetId, int), object> m_Values = new Dictionary<(AttributeSetId, int), object>();

        public IAttributeSet GetAttributeSet(Type attributeSetType)
        {
            return AttributeSetRegistry.Create(attributeSetType, this);
        }

        /// <summary>
        /// Reads a slot. A generated array is kept as its shared buffer and handed out as a new array over
        /// it; a value that can be cloned (blobs, the framework's own arrays, maps) is kept and handed out
        /// as a copy. So changing a value read does not change the stored one until it is set again.
        /// </summary>
        internal object GetValue(AttributeSetId attributeSet, int index)
        {
            m_Values.TryGetValue((attributeSet, index), out object value);
            return value is CoreArrayBuffer buffer ? buffer.CreateCoreArray() : value is ICloneable copyable ? copyable.Clone() : value;
        }

        internal void SetValue(AttributeSetId attributeSet, int index, object value)
        {
            if (m_Values.TryGetValue((attributeSet, index), out object old) && old is CoreArrayBuffer oldBuffer)
            {
                oldBuffer.RemoveFromMemory();
            }
            m_Values[(attributeSet, index)] = value is ICoreArrayInternal array ? array.Buffer.Clone() : value is ICloneable copyable ? copyable.Clone() : value;
        }
    }
}
