// Stands in for the host framework's object frame: the helpers the generated model code calls (ids,
// creating objects, comparing members and arrays, estimating memory).
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.Private
{
    public static class GeneratedCodeHelper
    {
        /// <summary>The header of an array of values: object header, method table and length.</summary>
        public static int ValueTypeArrayOverhead => 3 * IntPtr.Size;

        public static ArrayId CreateArrayId(int id) => new ArrayId(id);

        public static TypeId CreateTypeId(int id) => new TypeId(id);

        public static RelationId CreateRelationId(int id) => new RelationId(id);

        public static CustomDataTypeId CreateCustomDataTypeId(int id) => new CustomDataTypeId(id);

        public static ICoreObject CreateInstance(ICoreContext context, TypeId typeId, ICoreObject parent, ICreateParams createParams)
        {
            return context.CreateObject(typeId, parent, createParams);
        }

        public static ICoreObjectCollection CreateInstances(ICoreContext context, TypeId typeId, ICoreObject parent, int count, ICreateParams createParams)
        {
            var objects = new CoreObjectCollection();
            for (int i = 0; i < count; i++)
            {
                objects.Add(context.CreateObject(typeId, parent, createParams));
            }
            return objects;
        }

        /// <summary>Rounds a size up to whole pointers.</summary>
        public static int AlignedSize(int size)
        {
            return (size + IntPtr.Size - 1) / IntPtr.Size * IntPtr.Size;
        }

        public static int EstimateSizeOfString(string value)
        {
            return value == null ? 0 : AlignedSize(3 * IntPtr.Size + 2 * (value.Length + 1));
        }

        /// <summary>The array's header and elements; an element that knows its size adds that.</summary>
        public static int EstimateSizeOfArray(Array data, bool elementsAreReferences)
        {
            if (data == null)
            {
                return 0;
            }
            int size = ValueTypeArrayOverhead;
            foreach (object element in data)
            {
                int own = element is IManagedMemoryInfo info ? info.GetEstimatedSize() : IntPtr.Size;
                size += elementsAreReferences ? IntPtr.Size + own : own;
            }
            return AlignedSize(size);
        }

        /// <summary>Releases the element that is replaced and gives the one that replaces it.</summary>
        public static object PrepareCoreStructure(ICopyOnModifySupport oldValue, ICopyOnModifySupport newValue)
        {
            oldValue?.RemoveFromMemory();
            return newValue;
        }

        /// <summary>Carries an earlier member's decision; else compares the texts ordinally, null first.</summary>
        public static int CompareStrings(int compare, string left, string right)
        {
            return compare != 0 ? compare : string.CompareOrdinal(left, right);
        }

        public static bool EquateStrings(bool equal, string left, string right)
        {
            return equal && string.Equals(left, right, StringComparison.Ordinal);
        }

        public static bool EquateStructureMembers<T>(bool equal, T left, T right)
        {
            return equal && EqualityComparer<T>.Default.Equals(left, right);
        }

        /// <summary>Compares the first elements in order; where they agree, the shorter array is first.</summary>
        public static int CompareArrays<T>(T[] left, T[] right, int leftCount, int rightCount)
        {
            for (int i = 0; i < leftCount && i < rightCount; i++)
            {
                int compare = Comparer<T>.Default.Compare(left[i], right[i]);
                if (compare != 0)
                {
                    return compare;
                }
            }
            return leftCount.CompareTo(rightCount);
        }

        public static bool EquateArrays<T>(T[] left, T[] right, int leftCount, int rightCount)
        {
            if (leftCount != rightCount)
            {
                return false;
            }
            for (int i = 0; i < leftCount; i++)
            {
                if (!EqualityComparer<T>.Default.Equals(left[i], right[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
