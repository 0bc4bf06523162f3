// Stands in for the host framework's object frame: the shared store behind a generated array. Arrays
// share a buffer and count its users (UsageCount); a buffer with more than one user is copied before
// it is changed.
using System;
using System.Runtime.Serialization;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Private
{
    [Serializable]
    public abstract class CoreArrayBuffer : ISerializable, ICopyOnModifySupport, IComparable
    {
        /// <summary>The capacity a new buffer starts with.</summary>
        protected const int DefaultCapacity = 16;

        protected CoreArrayBuffer()
        {
            UsageCount = 1;
        }

        public short UsageCount { get; protected set; }

        public abstract int ElementCount { get; }

        public abstract ArrayId TypeId { get; }

        /// <summary>Gives this buffer to one more user; a count at Int16.MaxValue stays saturated.</summary>
        public object Clone()
        {
            if (UsageCount < short.MaxValue)
            {
                UsageCount++;
            }
            return this;
        }

        /// <summary>Takes one user off the buffer.</summary>
        public virtual void RemoveFromMemory()
        {
            if (UsageCount > 0 && UsageCount < short.MaxValue)
            {
                UsageCount--;
            }
        }

        public abstract CoreArray CreateCoreArray();

        public abstract int CompareTo(object obj);

        public abstract void GetData(Array data);

        public abstract void SetData(Array data);

        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);

        internal int EstimatedSize => GetEstimatedSize();

        /// <summary>The buffer object itself: header, method table and the usage count.</summary>
        protected virtual int GetEstimatedSize()
        {
            return GeneratedCodeHelper.AlignedSize(2 * IntPtr.Size + sizeof(short));
        }
    }
}
