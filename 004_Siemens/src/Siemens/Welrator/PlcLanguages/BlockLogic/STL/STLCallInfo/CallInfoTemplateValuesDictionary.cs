/*
 * Presents one call's template values as an ordinary dictionary, keyed by template name and
 * filtered to a single template type, while storing nothing of its own except in log-only mode.
 * Every read rebuilds a fresh dictionary from the instruction usage found through the call info's
 * generic interface, compile unit and UId. Every write reads that snapshot, changes it and hands
 * it to Set. Set merges the entries back in with the values of other template types and pushes the
 * full list to the call's instruction and to the first operand's instruction. The non-generic
 * IDictionary members cast their arguments and forward to the generic ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// TKey must be string, and TValue must match the template type: ISplSwType for Data, int for
    /// Integer, string for Constant. Otherwise the casts in Get and Set yield null.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Count={Count}, Template Type={m_templateType}, {GetType().FullName}")]
    [Guid("0CABC621-2454-451C-9547-0734CEA3378D")]
    internal class CallInfoTemplateValuesDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable, IDictionary, ICollection
    {
        /// <summary>
        /// Compares template values by name, type and value in order, and hashes on the name alone,
        /// so values that are equal always share a hash.
        /// </summary>
        public class TemplateValueComparer : IEqualityComparer<TemplateValue>
        {
            public bool Equals(TemplateValue x, TemplateValue y)
            {
                if (x.Name == y.Name && x.Type == y.Type)
                {
                    return x.Value == y.Value;
                }
                return false;
            }

            public int GetHashCode(TemplateValue obj)
            {
                return obj.Name.GetHashCode();
            }
        }

        /// <summary>
        /// This is null when the call info passed in does not implement ICallInfoInternal. Every
        /// read then sees an empty dictionary and every write is dropped.
        /// </summary>
        private readonly ICallInfoInternal m_callInfo;

        private readonly TemplateType m_templateType;

        /// <summary>
        /// Holds edits only while the call info is in log-only mode, so those edits never reach the
        /// instruction usage.
        /// </summary>
        private IDictionary<TKey, TValue> m_dictLogOnlyError;

        /// <summary>
        /// Starts true and is set again on every Set, even when nothing can be stored. Callers
        /// reset it themselves.
        /// </summary>
        private bool m_isChanged = true;

        private IInstruction GenericInterface
        {
            get
            {
                if (m_callInfo == null)
                {
                    return null;
                }

                return m_callInfo.GenericInterface;
            }
        }

        private ICompileUnit CompileUnit
        {
            get
            {
                if (m_callInfo == null)
                {
                    return null;
                }

                return m_callInfo.CompileUnit;
            }
        }

        public bool IsChanged
        {
            get
            {
                return m_isChanged;
            }
            set
            {
                m_isChanged = value;
            }
        }

        /// <summary>
        /// Only the first operand is used. When it is an instruction, it receives the same template
        /// values as the call.
        /// </summary>
        public IReference[] Operands { get; set; }

        public TValue this[TKey key]
        {
            get
            {
                return Get()[key];
            }
            set
            {
                // Writes go through a read-modify-write cycle: the whole dictionary for this
                // template type is rebuilt, changed, then written back through Set.
                IDictionary<TKey, TValue> dictionary = Get();
                dictionary[key] = value;
                Set(dictionary);
            }
        }

        /// <summary>
        /// Count, Keys and Values each trigger a full rebuild, so two calls can see different data
        /// if the usage changed in between.
        /// </summary>
        public int Count => Get().Count;

        public ICollection<TKey> Keys => Get().Keys;

        public ICollection<TValue> Values => Get().Values;

        public bool IsReadOnly => false;

        /// <summary>
        /// TemplateType.None is rejected because Get and Set only handle Data, Integer and
        /// Constant.
        /// </summary>
        public CallInfoTemplateValuesDictionary(ICallInfo callInfo, TemplateType templateType)
        {
            if (templateType == TemplateType.None)
            {
                throw new ArgumentException(string.Format("Not supported template type '{0}'.", templateType), "templateType");
            }

            if (callInfo == null)
            {
                throw new ArgumentNullException("callInfo");
            }

            m_callInfo = callInfo as ICallInfoInternal;
            m_templateType = templateType;
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            IDictionary<TKey, TValue> dictionary = Get();
            dictionary.Add(item);
            Set(dictionary);
        }

        public void Add(TKey key, TValue value)
        {
            IDictionary<TKey, TValue> dictionary = Get();
            dictionary.Add(key, value);
            Set(dictionary);
        }

        /// <summary>
        /// Set(null) removes every stored entry of this template type and keeps the entries of
        /// other types.
        /// </summary>
        public void Clear()
        {
            Set(null);
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return Get().Contains(item);
        }

        public bool ContainsKey(TKey key)
        {
            return Get().ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            IDictionary<TKey, TValue> dictionary = Get();
            dictionary.CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return Get().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            IDictionary<TKey, TValue> dictionary = Get();
            bool removed = dictionary.Remove(item);
            Set(dictionary);
            return removed;
        }

        public bool Remove(TKey key)
        {
            IDictionary<TKey, TValue> dictionary = Get();
            bool removed = dictionary.Remove(key);
            Set(dictionary);
            return removed;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return Get().TryGetValue(key, out value);
        }

        /// <summary>
        /// Returns a new dictionary on each call, except for the log-only cache, so changing the
        /// result does nothing until it is passed to Set.
        /// </summary>
        private IDictionary<TKey, TValue> Get()
        {
            var genericInterface = GenericInterface;
            ICompileUnit compileUnit = CompileUnit;
            // Without an interface or a compile unit, the result is an empty dictionary that is
            // not kept, so later Adds are lost.
            if (genericInterface == null || compileUnit == null)
            {
                return new Dictionary<TKey, TValue>();
            }

            // In log-only mode, the cached copy wins once Set has stored one. Before that, values
            // still come from the usage.
            if (m_callInfo.LogOnlyError && m_dictLogOnlyError != null)
            {
                return m_dictLogOnlyError;
            }

            var usage = genericInterface.GetInstructionUsageForLocation(compileUnit.RefID, m_callInfo.UId);
            IList<TemplateValue> templateValues = usage?.TemplateValueHandler.GetTemplateValues();
            // A missing usage or a null list gives an empty sequence. Only entries of this type
            // survive, such as the Integer entry N from [Data T, Integer N].
            IEnumerable<TemplateValue> enumerable = ((templateValues != null) ? templateValues.Where((TemplateValue t) => t.Type == m_templateType) : null) ?? new List<TemplateValue>();
            IDictionary<TKey, TValue> dictionary = null;
            if (m_templateType == TemplateType.Data)
            {
                Dictionary<string, ISplSwType> dictionary2 = new Dictionary<string, ISplSwType>();
                foreach (TemplateValue item in enumerable)
                {
                    // Duplicate names make Add throw, and the stored value is resolved from the
                    // type name to a software type.
                    dictionary2.Add(item.Name, genericInterface.GetSoftwareType(item.Value));
                }

                dictionary = dictionary2 as IDictionary<TKey, TValue>;
            }
            else if (m_templateType == TemplateType.Integer)
            {
                Dictionary<string, int> dictionary3 = new Dictionary<string, int>();
                foreach (TemplateValue item2 in enumerable)
                {
                    // int.Parse throws FormatException when a stored Integer value is not a whole
                    // number.
                    dictionary3.Add(item2.Name, int.Parse(item2.Value));
                }

                dictionary = dictionary3 as IDictionary<TKey, TValue>;
            }
            else if (m_templateType == TemplateType.Constant)
            {
                Dictionary<string, string> dictionary4 = new Dictionary<string, string>();
                foreach (TemplateValue item3 in enumerable)
                {
                    dictionary4.Add(item3.Name, item3.Value);
                }

                dictionary = dictionary4 as IDictionary<TKey, TValue>;
            }

            return dictionary;
        }

        /// <summary>
        /// Returns false when there is no interface or the first operand is not an instruction.
        /// Otherwise it returns true, and the out value becomes false only when the operand's
        /// values were overwritten.
        /// </summary>
        public bool TryCheckTemplateValueOperand(out bool operandTemplateValuesMatchCallInfoTemplateValues)
        {
            operandTemplateValuesMatchCallInfoTemplateValues = true;
            if (GenericInterface == null || Operands == null || Operands.Length == 0 || !(Operands[0].Operand is IInstruction))
            {
                return false;
            }

            IInstruction instruction = Operands[0].Operand as IInstruction;
            IInstructionUsage instructionUsageForLocation = instruction.GetInstructionUsageForLocation(CompileUnit.RefID, Operands[0].UId);
            // No usage on the operand means there is nothing to compare, so the check counts as
            // done and the values are left as they are.
            if (instructionUsageForLocation == null)
            {
                return true;
            }

            IList<TemplateValue> templateValues = instructionUsageForLocation.TemplateValueHandler.GetTemplateValues();
            var usage = GenericInterface.GetInstructionUsageForLocation(CompileUnit.RefID, m_callInfo.UId);
            IList<TemplateValue> templateValues2 = usage?.TemplateValueHandler.GetTemplateValues();
            // SequenceEqual depends on order, so the same values in a different order count as a
            // mismatch and are recopied. When the call has no values, the operand is left
            // unchanged.
            if (templateValues2 != null && (templateValues == null || !templateValues.SequenceEqual(templateValues2, new TemplateValueComparer())))
            {
                instructionUsageForLocation.TemplateValueHandler.SetTemplateValues(templateValues2);
                operandTemplateValuesMatchCallInfoTemplateValues = false;
            }

            return true;
        }

        /// <summary>
        /// Replaces all entries of this template type with d. For example, stored [Data T=Int,
        /// Integer N=4] with d={N:8} on an Integer dictionary becomes [Data T=Int, Integer N=8].
        /// </summary>
        public void Set(IDictionary<TKey, TValue> d)
        {
            IsChanged = true;
            var genericInterface = GenericInterface;
            ICompileUnit compileUnit = CompileUnit;
            if (genericInterface == null || compileUnit == null)
            {
                return;
            }

            if (m_callInfo.LogOnlyError)
            {
                // A copy is stored so that later changes to the caller's dictionary do not alter
                // the cache. A null d clears the cache, and Get then reads from the usage again.
                m_dictLogOnlyError = ((d != null) ? new Dictionary<TKey, TValue>(d) : null);
                return;
            }

            var usage = genericInterface.GetInstructionUsageForLocation(compileUnit.RefID, m_callInfo.UId);
            IList<TemplateValue> templateValues = usage?.TemplateValueHandler.GetTemplateValues();
            // Other template types are kept first and this type's entries are appended after them,
            // which keeps them when only one type is edited.
            IList<TemplateValue> newTemplateValues = ((templateValues != null) ? templateValues.Where((TemplateValue t) => t.Type != m_templateType).ToList() : null) ?? new List<TemplateValue>();
            if (d != null)
            {
                if (m_templateType == TemplateType.Data)
                {
                    foreach (KeyValuePair<string, ISplSwType> item in d as IDictionary<string, ISplSwType>)
                    {
                        // Data values are stored by the type's Name, and Get resolves them back
                        // with GetSoftwareType.
                        newTemplateValues.Add(new TemplateValue(m_templateType, item.Key, item.Value.Name));
                    }
                }
                else if (m_templateType == TemplateType.Integer)
                {
                    foreach (KeyValuePair<string, int> item2 in d as IDictionary<string, int>)
                    {
                        newTemplateValues.Add(new TemplateValue(m_templateType, item2.Key, item2.Value.ToString()));
                    }
                }
                else if (m_templateType == TemplateType.Constant)
                {
                    foreach (KeyValuePair<string, string> item3 in d as IDictionary<string, string>)
                    {
                        newTemplateValues.Add(new TemplateValue(m_templateType, item3.Key, item3.Value));
                    }
                }
            }

            // The combined list replaces the whole list on the instruction, so it has to contain
            // every type, not just this one.
            SetTemplateValueCompilerSelectorAndImplementation(genericInterface, newTemplateValues);
        }

        /// <summary>
        /// Does nothing in log-only mode. Otherwise it writes the list to the call's own usage and
        /// then to the first operand's instruction, so both stay in step.
        /// </summary>
        public void SetTemplateValueCompilerSelectorAndImplementation(IInstruction instruction, IList<TemplateValue> l)
        {
            if (!m_callInfo.LogOnlyError)
            {
                instruction.SetTemplateValueCompilerSelectorAndImplementation(CompileUnit.RefID, m_callInfo.UId, l, m_callInfo.TemplateCompiler, true, false);
                IReference[] operands = Operands;
                if (operands != null && operands.Length != 0 && operands[0].Operand is IInstruction)
                {
                    ((IInstruction)operands[0].Operand).SetTemplateValueCompilerSelectorAndImplementation(CompileUnit.RefID, operands[0].UId, l, m_callInfo.TemplateCompiler, true, false);
                }
            }
        }

        public void Add(object key, object value)
        {
            Add((TKey)key, (TValue)value);
        }

        public bool Contains(object key)
        {
            return ContainsKey((TKey)key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            IDictionary<TKey, TValue> dictionary = Get();
            return ((IDictionary)dictionary).GetEnumerator();
        }

        public bool IsFixedSize => false;

        /// <summary>
        /// Copies keys into a list, so the collection returned is a snapshot that later writes do
        /// not change.
        /// </summary>
        ICollection IDictionary.Keys => Keys.ToList();

        public void Remove(object key)
        {
            Remove((TKey)key);
        }

        ICollection IDictionary.Values => Values.ToList();

        public object this[object key]
        {
            get
            {
                return this[(TKey)key];
            }
            set
            {
                this[(TKey)key] = (TValue)value;
            }
        }

        public void CopyTo(Array array, int index)
        {
            IDictionary<TKey, TValue> dictionary = Get();
            ((IDictionary)dictionary).CopyTo(array, index);
        }

        public bool IsSynchronized => false;

        /// <summary>
        /// Returns this instance, and no member locks on it.
        /// </summary>
        public object SyncRoot => this;
    }
}
