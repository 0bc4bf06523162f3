/*
 * Builds lookup tables from member infos once in the constructor and answers name queries from
 * them. Members whose name contains "_V_" become value members, and those containing "_Q_" become
 * qualifier members. Each is keyed by the sub-channel parsed from its algorithm attribute value.
 * Members whose attribute type is UserSignal are stored by name with their attribute value. The
 * getters only search these tables and never add to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    internal class ProcessImageMemberNames : IProcessImageMemberNames
    {
        private readonly List<IProcessImageMember> m_ProcessImageValueMembers;
        private readonly List<IProcessImageMember> m_ProcessImageQualifierMembers;
        private readonly IDictionary<string, string> m_DriverUserSignals;

        public ProcessImageMemberNames(IEnumerable<IMemberInfo> memberInfos)
        {
            if (memberInfos == null) throw new ArgumentNullException("memberInfos");

            m_ProcessImageValueMembers = new List<IProcessImageMember>();
            m_ProcessImageQualifierMembers = new List<IProcessImageMember>();
            m_DriverUserSignals = new Dictionary<string, string>();

            // uint.Parse throws FormatException or OverflowException if a matching member's
            // attribute value is not an unsigned integer, such as "-1". A name containing both
            // "_V_" and "_Q_" lands in both lists, and memberInfos is enumerated three times.
            m_ProcessImageValueMembers.AddRange(memberInfos
                                                    .Where(m => m.Name.Contains("_V_"))
                                                    .Select(m => new ProcessImageMember(
                                                                    uint.Parse(m.AlgorithmAttribute.Value),
                                                                    m.Name)));
            m_ProcessImageQualifierMembers.AddRange(memberInfos
                                                        .Where(m => m.Name.Contains("_Q_"))
                                                        .Select(m => new ProcessImageMember(
                                                                        uint.Parse(m.AlgorithmAttribute.Value),
                                                                        m.Name)));
            foreach (var userSignal in memberInfos.Where(m => m.AlgorithmAttribute.Type ==
                                                              AlgorithmAttributeType.UserSignal))
            {
                // Dictionary.Add throws ArgumentException when two user-signal members share a
                // name.
                m_DriverUserSignals.Add(userSignal.Name, userSignal.AlgorithmAttribute.Value);
            }
        }

        public string GetCodedQualifierMemberName(uint subChannel)
        {
            return GetValueFor(m_ProcessImageQualifierMembers, subChannel);
        }

        public string GetCodedValueMemberName(uint subChannel)
        {
            return GetValueFor(m_ProcessImageValueMembers, subChannel);
        }

        public string GetDriverUserSignal(string userSignal)
        {
            // The indexer throws KeyNotFoundException for a signal name that was not among the
            // UserSignal members.
            return m_DriverUserSignals[userSignal];
        }

        /// <summary>
        ///     Gets the member name that corresponds to the system sub channel.
        /// </summary>
        private string GetValueFor(IEnumerable<IProcessImageMember> processImageMembers, uint subChannel)
        {
            // Single throws InvalidOperationException when no member, or more than one, has that
            // sub-channel; two "_V_" members with attribute "3" make GetCodedValueMemberName(3)
            // throw.
            return processImageMembers.Single(t => t.SubChannel == subChannel).UsedValue;
        }
    }
}
