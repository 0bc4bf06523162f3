/*
 * Collects named template values for an instruction compiler in five separate key/value lists, one
 * per kind of value: call info, cardinality, operand type class, condition and full type. Each Add
 * method appends to its own list, creating that list on first use, and each property hands the
 * same list out as a plain enumerable. Entries keep insertion order, and repeated keys sit side by
 * side because nothing here looks a key up.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    internal class TemplateValuesForInstructionCompiler : ITemplateValuesForInstructionCompiler
    {
        /// <summary>
        /// Every list stays null until its first Add, so a property whose list was never filled
        /// returns null rather than an empty sequence, and callers must check for null.
        /// </summary>
        private IList<KeyValuePair<string, ICallInfo>> m_CallInfo;
        private IList<KeyValuePair<string, int>> m_Cardinality;
        private IList<KeyValuePair<string, TypeClass>> m_OperandType;
        private IList<KeyValuePair<string, Condition>> m_Operation;
        private IList<KeyValuePair<string, ISplSwType>> m_Type;
        public IEnumerable<KeyValuePair<string, ICallInfo>> CallInfo
        {
            get  { return m_CallInfo; }
        }
        public IEnumerable<KeyValuePair<string, int>> Cardinality
        {
            get  { return m_Cardinality; }
        }
        public IEnumerable<KeyValuePair<string, TypeClass>> OperandType
        {
            get  { return m_OperandType; }
        }
        public IEnumerable<KeyValuePair<string, Condition>> Operation
        {
            get  { return m_Operation; }
        }
        public IEnumerable<KeyValuePair<string, ISplSwType>> Type
        {
            get  { return m_Type; }
        }
        public void AddCallInfo(string key, ICallInfo callInfo)
        {
            if (m_CallInfo == null)
            {
                // The list starts with capacity 1 and grows on later adds; adding a key that is
                // already present appends a second entry instead of replacing the first.
                m_CallInfo = new List<KeyValuePair<string, ICallInfo>>(1);
            }
            m_CallInfo.Add(new KeyValuePair<string, ICallInfo>(key, callInfo));
        }
        public void AddCardinality(string key, int cardinality)
        {
            if (m_Cardinality == null)
            {
                m_Cardinality = new List<KeyValuePair<string, int>>(1);
            }
            m_Cardinality.Add(new KeyValuePair<string, int>(key, cardinality));
        }
        public void AddOperation(string key, Condition operation)
        {
            if (m_Operation == null)
            {
                m_Operation = new List<KeyValuePair<string, Condition>>(1);
            }
            m_Operation.Add(new KeyValuePair<string, Condition>(key, operation));
        }
        /// <summary>
        /// This overload takes a TypeClass and fills the list behind OperandType, not Type; the
        /// ISplSwType overload below is the one that fills Type.
        /// </summary>
        public void AddType(string key, TypeClass type)
        {
            if (m_OperandType == null)
            {
                m_OperandType = new List<KeyValuePair<string, TypeClass>>(1);
            }
            m_OperandType.Add(new KeyValuePair<string, TypeClass>(key, type));
        }
        public void AddType(string key, ISplSwType type)
        {
            if (m_Type == null)
            {
                m_Type = new List<KeyValuePair<string, ISplSwType>>(1);
            }
            m_Type.Add(new KeyValuePair<string, ISplSwType>(key, type));
        }
    }
}
