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

        public static ArrayId CreateArrayId(uint id) => new ArrayId(id);

        public static TypeId CreateTypeId(uint id) => new TypeId(id);

        public static RelationId CreateRelationId(uint id) => new RelationId(id);

        public static CustomDataTypeId CreateCustomDataTypeId(uint id) => new CustomDataTypeId(id);

        public static ICoreObject CreateInstance(ICoreContext context, TypeId typeId)
        {
            return CreateInstance(context, typeId, null, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, TypeId typeId, ICoreObject parent)
        {
            return CreateInstance(context, typeId, parent, null);
        }

        public static ICoreObjectCollection CreateInstances(ICoreContext context, TypeId typeId, ICoreObject parent, int count)
        {
            return CreateInstances(context, typeId, parent, count, null);
        }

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

        /// <summary>Creates a text object; its category and default text are not kept in memory.</summary>
        public static ICoreText CreateInstanceCoreText(ICoreContext context, TypeId typeId, ICoreObject parent, ICoreObject category, string defaultText)
        {
            return ((CoreContext)context).CreateText(typeId, parent, null, category);
        }

        public static ICoreText CreateInstanceCoreTextWithCategoryString(ICoreContext context, TypeId typeId, ICoreObject parent, string category, string defaultText)
        {
            return ((CoreContext)context).CreateText(typeId, parent, null);
        }

        public static ICoreObjectCollection CreateInstancesCoreText(ICoreContext context, TypeId typeId, ICoreObject parent, int count, ICoreObject category)
        {
            var texts = new CoreObjectCollection();
            for (int i = 0; i < count; i++)
            {
                texts.Add(CreateInstanceCoreText(context, typeId, parent, category, null));
            }
            return texts;
        }

        public static ICoreObjectCollection CreateInstancesCoreTextWithCategoryString(ICoreContext context, TypeId typeId, ICoreObject parent, int count, string category)
        {
            var texts = new CoreObjectCollection();
            for (int i = 0; i < count; i++)
            {
                texts.Add(CreateInstanceCoreTextWithCategoryString(context, typeId, parent, category, null));
            }
            return texts;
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

        public static int EstimateSizeOfStringArray(string[] data)
        {
            if (data == null)
            {
                return 0;
            }
            int size = ValueTypeArrayOverhead;
            foreach (string element in data)
            {
                size += IntPtr.Size + EstimateSizeOfString(element);
            }
            return AlignedSize(size);
        }

        /// <summary>The size of a member of variable length: a structure that knows its size, or an array's buffer.</summary>
        public static int EstimateSizeOfVariableLengthCustomDataType(object value)
        {
            switch (value)
            {
                case IManagedMemoryInfo info:
                    return info.GetEstimatedSize();
                case CoreArrayBuffer buffer:
                    return buffer.EstimatedSize;
                default:
                    return 0;
            }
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
        public static object PrepareCoreStructure(ICopyOnModifySupport oldValue, object newValue)
        {
            oldValue?.RemoveFromMemory();
            return newValue;
        }

        /// <summary>Releases the array buffer that is replaced and gives the one that replaces it.</summary>
        public static CoreArrayBuffer PrepareCoreArray(CoreArrayBuffer oldValue, CoreArrayBuffer newValue)
        {
            oldValue?.RemoveFromMemory();
            return newValue;
        }

        /// <summary>Carries an earlier member's decision; else compares the members, null first.</summary>
        public static int CompareStructureMembers<T>(int compare, T left, T right)
        {
            if (compare != 0)
            {
                return compare;
            }
            if (left == null || right == null)
            {
                return left == null ? (right == null ? 0 : -1) : 1;
            }
            return Comparer<T>.Default.Compare(left, right);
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

        public static int CompareStringArrays(string[] left, string[] right, int leftCount, int rightCount)
        {
            for (int i = 0; i < leftCount && i < rightCount; i++)
            {
                int compare = string.CompareOrdinal(left[i], right[i]);
                if (compare != 0)
                {
                    return compare;
                }
            }
            return leftCount.CompareTo(rightCount);
        }

        public static bool EquateStringArrays(string[] left, string[] right, int leftCount, int rightCount)
        {
            return CompareStringArrays(left, right, leftCount, rightCount) == 0;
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
