// Stands in for the host framework's object frame: a map from texts to values as an attribute value,
// stored and handed out as a copy.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public sealed class CoreMap : Dictionary<string, object>, ICloneable
    {
        public CoreMap()
        {
        }

        CoreMap(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public object Clone()
        {
            var copy = new CoreMap();
            foreach (KeyValuePair<string, object> entry in this)
            {
                copy.Add(entry.Key, entry.Value is ICloneable value ? value.Clone() : entry.Value);
            }
            return copy;
        }
    }
}
