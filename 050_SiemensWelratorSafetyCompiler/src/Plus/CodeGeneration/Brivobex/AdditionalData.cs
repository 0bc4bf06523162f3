/*
 * Stores at most one value per static type argument in a dictionary keyed by typeof(T). Each
 * SetData<T> replaces the value already stored for that T, and GetData<T> checks that the entry
 * exists before it casts and returns it. Clone copies the dictionary into a new instance, cloning
 * each value that implements ICloneable and sharing every other value.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal class AdditionalData : IAdditionalData, ICloneable
    {

        /// <summary>
        /// Keys are the compile-time T of the call, not the runtime type of the value:
        /// SetData&lt;object&gt;("a") is found by GetData&lt;object&gt;() but not by
        /// GetData&lt;string&gt;().
        /// </summary>
        private readonly Dictionary<Type, object> m_Storage;
        
        public AdditionalData()
        {
            m_Storage = new Dictionary<Type, object>();
        }
        
        public bool HasData<T>()
        {
            return m_Storage.ContainsKey(GetType<T>());
        }
        
        public T GetData<T>()
        {
            var type = GetType<T>();
            ValidateData<T>(type);
            return (T) m_Storage[type];
        }

        public void SetData<T>(T value)
        {
            m_Storage[GetType<T>()] = value;
        }

        public void Clear()
        {
            m_Storage.Clear();
        }

        public object Clone()
        {
            AdditionalData cloned = new AdditionalData();
            foreach (KeyValuePair<Type,object> storagePair in m_Storage)
            {
                // Values that do not implement ICloneable, including null, end up shared between
                // the original and the clone.
                cloned.m_Storage.Add(storagePair.Key, CloneValue(storagePair.Value));
            }
            return cloned;
        }

        private Type GetType<T>()
        {
            return typeof(T);
        }

        private void ValidateData<T>(Type t)
        {
            if (!HasData<T>())
            {
                throw new InvalidOperationException("Has no data: " + t.FullName);
            }
            if (m_Storage[t] != null && !(m_Storage[t] is T))
            {
                throw new InvalidOperationException("Data is not of type " + t.FullName);
            }
        }

        private object CloneValue(object value)
        {
            ICloneable clonable = value as ICloneable;
            return clonable != null ? clonable.Clone() : value;
        }
    }
}
