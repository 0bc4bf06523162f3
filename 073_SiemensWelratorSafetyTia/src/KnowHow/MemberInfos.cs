/*
 * Holds a block's member definitions in two forms: the caller's list, used for enumeration, and a
 * dictionary keyed by member name, used for lookup. The dictionary is filled from the list once,
 * in the constructor. GetMemberInfo later adds placeholders to the dictionary only, so what
 * lookups find and what enumeration yields can differ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{

    internal class MemberInfos : IMemberInfos
    {
        #region Fields
        #region Private
        /// <summary>
        /// This is the caller's own list instance, not a copy, while the dictionary indexes it by
        /// Name and also receives the placeholders that GetMemberInfo creates.
        /// </summary>
        private readonly List<IMemberInfo> m_MemberInfos;
        private readonly Dictionary<string, IMemberInfo> m_Variables;
        #endregion
        #endregion

        #region CTOR
        public MemberInfos(List<IMemberInfo> memberInfos)
        {
            if (memberInfos == null)
                throw new ArgumentNullException("memberInfos");

            m_MemberInfos = memberInfos;
            m_Variables = new Dictionary<string, IMemberInfo>();
            // Dictionary.Add throws ArgumentException when two members share a Name, and
            // ArgumentNullException when a Name is null.
            memberInfos.ForEach(t => m_Variables.Add(t.Name, t));
        }

        #endregion

        #region IMemberInfos Members

        public bool HasMemberInfo(string variableName)
        {
            return m_Variables.ContainsKey(variableName);
        }

        public IMemberInfo GetMemberInfo(string variableName)
        {
            if (!m_Variables.ContainsKey(variableName))
            {
                // An unknown name gets a placeholder with section None, type Undefined and no
                // wiring restriction. It is stored in the dictionary only, so later calls return
                // this same instance and HasMemberInfo turns true, but enumeration never yields
                // it.
                var memberInfo = new MemberInfo(variableName,MemberSection.None,MemberTypeEnum.Undefined,WiringRestrictionsEnum.NoRestriction);
                m_Variables.Add(variableName,memberInfo);
            }
            return m_Variables[variableName];
        }

        public MemberTypeEnum GetMemberType(string memberName)
        {
            // Checking first keeps this method from creating a placeholder for an unknown name.
            if (!HasMemberInfo(memberName))
            {
                return MemberTypeEnum.Undefined;
            }

            return GetMemberInfo(memberName).MemberType;
        }
        #endregion

        #region IEnumerable<MemberInfo> Members
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        ///
        /// <returns>
        /// An enumerator that can be used to iterate through the collection.
        /// </returns>
        ///
        /// <filterpriority>1</filterpriority>
        public IEnumerator<IMemberInfo> GetEnumerator()
        {
            return m_MemberInfos.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        ///
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        ///
        /// <filterpriority>2</filterpriority>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
