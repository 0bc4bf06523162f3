/*
 * Generic lazy cache: GetItem returns the value stored for a key, or creates it through the
 * subclass's CreateLookupValue on the first request and keeps it for the lifetime of the instance.
 * Keys are compared with the default equality of TLookup.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

 
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal abstract class MacroLookuptableBase<TLookup, TValue>
    {
        /// <summary>
        /// If CreateLookupValue throws, nothing is stored, so a later call with the same key tries
        /// again.
        /// </summary>
        public TValue GetItem(TLookup selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }
            TValue result;
            if (!m_LookupTable.TryGetValue(selection, out result))
            {
                result = CreateLookupValue(selection);
                m_LookupTable.Add(selection, result);
            }

            return result;
        }

        private readonly Dictionary<TLookup, TValue> m_LookupTable = new Dictionary<TLookup, TValue>();

        protected abstract TValue CreateLookupValue(TLookup selection);
    }
}
