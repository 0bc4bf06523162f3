/*
 * Holds a pending value of type T for one data member and applies it when Write is called. Write
 * resets the member when the value equals the cached default for that member and sets it
 * explicitly otherwise. HasValueChanged compares the pending value with the member's current value
 * using the default equality comparer for T.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    [SuppressMessage("Welrator.Skalman.Rules", "R005:ProhibitGenericClassNameStyle", Justification = "Informational")]
    internal class DataMemberWriteAction<T> : IDataMemberWriteAction
    {
        public DataMemberWriteAction(T value, IFDataMember dataMember, IDefaultValueCache<T> defaultValueCache)
        {
            Value = value;
            DataMember = dataMember;
            DefaultValueCache = defaultValueCache;
        }

        public IFDataMember DataMember { get; set; }

        public void Write()
        {
            if (IsDefaultValue)
            {
                DataMember.ResetValue();
            }
            else
            {
                DataMember.SetValue(Value);
            }
        }

        /// <summary>
        /// Reads the current value through DataMemberValue each time, so the result reflects the
        /// member's state at the moment of the call.
        /// </summary>
        public bool HasValueChanged => EqualityComparer<T>.Default.Equals(DataMemberValue(), Value) == false;

        private IDefaultValueCache<T> DefaultValueCache { get; }

        private T Value { get; }

        private bool IsDefaultValue => EqualityComparer<T>.Default.Equals(Value, DefaultValueCache.GetDefaultValue(DataMember));

        /// <summary>
        /// For members of an instance data block, an explicit instance value is used if one exists,
        /// else the cached default. Members of other blocks are read directly with GetValue.
        /// </summary>
        private T DataMemberValue()
        {
            if (DataMember.Block is IFInstanceDataBlock)
            {
                if (DataMember.TryGetExplizitIdbValue<T>(out var value))
                {
                    return value;
                }

                return DefaultValueCache.GetDefaultValue(DataMember);
            }
            else
            {
                return DataMember.GetValue<T>();
            }
        }
    }
}
