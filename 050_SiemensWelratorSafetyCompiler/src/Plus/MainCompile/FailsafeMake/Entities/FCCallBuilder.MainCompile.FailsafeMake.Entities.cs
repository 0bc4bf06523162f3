/*
 * Holds per-call parameter data keyed by parameter name. The main map links each name to a tuple
 * holding a coded and a plain data member, and a second map keeps uncoded stored members. Lookups
 * return false when a name is missing, when its tuple is default, or when the requested member is
 * null. Additional parameter infos and wiring restrictions sit in plain dictionaries, separate
 * from the two property stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using WiringRestrictionsEnum = Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CallInstructionStructure : DtoBase<CallInstructionStructure>
    {
        #region --Attributes--

        /// <summary>
        /// A tuple in this map can be default; every lookup checks IsDefault before touching its
        /// members.
        /// </summary>
        private readonly PropertyStore<Dictionary<string, DataMemberTuple>> m_ParameterNameToDataMember;

        private readonly PropertyStore<Dictionary<string, ICompileInterfaceMember>> m_UncodedStoredParameters;
        /// <summary>
        /// Plain dictionaries rather than property stores, so they are not among the stores that
        /// GetRequiredProperties returns.
        /// </summary>
        private readonly Dictionary<string, IAdditionalParameterInfo> m_AdditionalParameterInfos;
        private readonly Dictionary<string, WiringRestrictionsEnum> m_WiringRestrictions;

        #endregion

        #region --Constructor--

        public CallInstructionStructure()
        {
            m_AdditionalParameterInfos = new Dictionary<string, IAdditionalParameterInfo>();
            m_WiringRestrictions = new Dictionary<string, WiringRestrictionsEnum>();

            m_ParameterNameToDataMember = CreateStore<Dictionary<string, DataMemberTuple>>("ParametersMap");
            m_UncodedStoredParameters = CreateStore<Dictionary<string, ICompileInterfaceMember>>("UncodedStoredParameters");

            m_ParameterNameToDataMember.Value = new Dictionary<string, DataMemberTuple>();
            m_UncodedStoredParameters.Value = new Dictionary<string, ICompileInterfaceMember>();
        }

        #endregion

        /// <summary>
        /// Returns the live dictionary held in the store, so callers can add to or change the map
        /// directly.
        /// </summary>
        public Dictionary<string, DataMemberTuple> ParameterMap => m_ParameterNameToDataMember.Value;

        public Dictionary<string, ICompileInterfaceMember> UncodedStoredParameters => m_UncodedStoredParameters.Value;

        public IEnumerable<string> AllParameters => m_ParameterNameToDataMember.Value.Keys;

        public bool TryGetCodedDataMemberOf(string parameterName, out ICompileInterfaceMember codedDataMember)
        {
            return TryGetDataMemberOf(parameterName, t => t.CodedDataMember, out codedDataMember);
        }

        public bool TryGetPlainDataMemberOf(string parameterName, out ICompileInterfaceMember plainDataMember)
        {
            return TryGetDataMemberOf(parameterName, t => t.PlainDataMember, out plainDataMember);
        }

        /// <summary>
        /// This is a reverse lookup: it finds the map key whose coded member has the given block
        /// parameter name. SingleOrDefault throws if two entries match. If none matches, it returns
        /// a default pair with a null key, which the check below reports as false, as it does for
        /// an empty key.
        /// </summary>
        internal bool TryGetInterfaceParameterName(string blockParameterName, out string interfaceParameterName)
        {
            // The IsDefault check runs first and short-circuits, so CodedDataMember is never read
            // on a default tuple.
            var keyValuePair = ParameterMap.SingleOrDefault(t => !t.Value.IsDefault && t.Value.CodedDataMember.Name.Equals(blockParameterName));
            if (string.IsNullOrEmpty(keyValuePair.Key))
            {
                interfaceParameterName = null;
                return false;
            }

            interfaceParameterName = keyValuePair.Key;

            return true;
        }

        public void AddAdditionalParameterInfo(string name, IAdditionalParameterInfo additionalParameterInfo)
        {
            // The indexer replaces an existing entry with the same name instead of throwing on a
            // duplicate.
            m_AdditionalParameterInfos[name] = additionalParameterInfo;
        }

        public bool TryGetAdditionalParameterInfo(string parameterName, out IAdditionalParameterInfo additionalParameterInfo)
        {
            return m_AdditionalParameterInfos.TryGetValue(parameterName, out additionalParameterInfo);
        }

        public void AddWiringRestrictions(string name, WiringRestrictionsEnum wiringRestrictions)
        {
            // As with additional infos, a later call for the same name overwrites the earlier
            // restriction.
            m_WiringRestrictions[name] = wiringRestrictions;
        }

        public bool TryGetWiringRestrictions(string parameterName, out WiringRestrictionsEnum wiringRestrictions)
        {
            return m_WiringRestrictions.TryGetValue(parameterName, out wiringRestrictions);
        }

        /// <summary>
        /// Reports only the parameter map and the uncoded store; the additional-info and
        /// wiring-restriction dictionaries are left out.
        /// </summary>
        protected override IEnumerable<IPropertyStore> GetRequiredProperties()
        {
            return new List<IPropertyStore>
            {
                m_ParameterNameToDataMember,

                m_UncodedStoredParameters
            };
        }

        /// <summary>
        /// Shared by the coded and plain lookups, which differ only in which member the selector
        /// picks from the tuple.
        /// </summary>
        private bool TryGetDataMemberOf(string parameterName, Func<DataMemberTuple, ICompileInterfaceMember> getTargetMethod, out ICompileInterfaceMember targetDataMember)
        {
            targetDataMember = null;

            if (ParameterMap.TryGetValue(parameterName, out var dataMemberTuple))
            {
                // Example: if the name is mapped to a tuple whose plain member is null,
                // TryGetPlainDataMemberOf returns false even though the name exists in the map.
                targetDataMember = !dataMemberTuple.IsDefault ? getTargetMethod(dataMemberTuple) : null;
            }

            return targetDataMember != null;
        }
    }
}
