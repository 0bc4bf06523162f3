/*
 * Holds two name-to-getter tables, one for scalar values and one for arrays, that a subclass fills
 * in Init. Both tables are built lazily on the first lookup through either property, and each
 * getter runs anew on every read.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	using System;
	using System.Collections.Generic;

    internal abstract class ValueSelectorBase
    {
        /// <summary>
        /// Shares the flag with MemberArrayValues, so the first touch of either builds both tables.
        /// </summary>
        private Dictionary<string, Func<long>> MemberValues
        {
            get
            {
                if (!this.m_IsDataInitialized)
                {
                    this.InitData();
                    // The flag is set only after InitData returns, so if Init throws, the next
                    // access rebuilds both tables from scratch.
                    this.m_IsDataInitialized = true;
                }
                return this.m_MemberValues;
            }
        }

        private Dictionary<string, Func<long[]>> MemberArrayValues
        {
            get
            {
                if (!this.m_IsDataInitialized)
                {
                    this.InitData();
                    this.m_IsDataInitialized = true;
                }
                return this.m_MemberArrayValues;
            }
        }

        private bool m_IsDataInitialized;
        private Dictionary<string, Func<long>> m_MemberValues;
        private Dictionary<string, Func<long[]>> m_MemberArrayValues;

        public long GetValue(string memberName)
        {
            if (memberName == null)
            {
                throw new ArgumentNullException(nameof(memberName));
            }

            if (!this.MemberValues.ContainsKey(memberName))
            {
                throw new InvalidOperationException("The member " + memberName + " is unknown.");
            }

            return this.MemberValues[memberName].Invoke();
        }

        public long[] GetArrayValues(string memberName)
        {
            if (memberName == null)
            {
                throw new ArgumentNullException(nameof(memberName));
            }

            if (!this.MemberArrayValues.ContainsKey(memberName))
            {
                throw new InvalidOperationException("The member " + memberName + " is unknown.");
            }

            return this.MemberArrayValues[memberName].Invoke();
        }

        protected void Add(string key, Func<long> getAction)
        {
            // Writes to the field, not the property: the flag is still false while Init runs, so
            // going through the property would call InitData again without end. Before InitData
            // the field is null, so Add belongs in Init; a duplicate key throws ArgumentException.
            this.m_MemberValues.Add(key, getAction);
        }

        protected void Add(string key, Func<long[]> getAction)
        {
            this.m_MemberArrayValues.Add(key, getAction);
        }

        protected abstract void Init();

        private void InitData()
        {
            this.m_MemberValues = new Dictionary<string, Func<long>>();
            this.m_MemberArrayValues = new Dictionary<string, Func<long[]>>();
            this.Init();
        }
    }
}
