/*
 * Collects the members of a block's Output and Return interface sections, leaving out those whose
 * operand type class is Unknown, NamedValue, Timer or Counter. The constructor builds both lists
 * once through GetBlockParameters, and the two getters return those same list instances, so later
 * changes to the block's interface are not picked up.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Analysis.Internal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Analysis
{
    internal class BlockParameterCollector : IBlockParameterCollector
    {
        #region Attributes
        private readonly IBlock m_block;
        private readonly ICollection<IMember> m_outputSections;
        private readonly ICollection<IMember> m_returnSections;
        #endregion

        #region c'tor, d'tor
        public BlockParameterCollector(IBlock block)
        {
            if (block == null)
            {
                throw new System.ArgumentNullException("block");
            }

            m_block = block;

            // Both lists are filled here and never rebuilt, so m_block must be assigned before
            // these calls.
            m_outputSections = GetBlockParameters(Section.Output);
            m_returnSections = GetBlockParameters(Section.Return);
        }
        #endregion

        #region methods
        private ICollection<IMember> GetBlockParameters(Section section)
        {
            ICollection<IMember> parameterMembers = new List<IMember>();

            // Despite its name, this holds whichever section is passed in, Output or Return.
            IMemberContainer outputParameters = MemberViewUtils.GetBlockInterfaceSection(m_block, section);
            // A missing section gives an empty list rather than null, so neither getter ever
            // returns null.
            if (outputParameters == null)
                return parameterMembers;

            foreach (IMember member in outputParameters)
            {
                TypeClass elementaryTypeClass = member.TypeData.OperandType;

                // The switch only filters: the four listed type classes skip the member, and every
                // other type class falls through to Add.
                switch (elementaryTypeClass)
                {
                    case TypeClass.Unknown:
                    case TypeClass.NamedValue:
                    case TypeClass.Timer:
                    case TypeClass.Counter:
                        continue;
                }

                parameterMembers.Add(member);
            }
            return parameterMembers;
        }
        #endregion

        #region IBlockParameterCollector Members


        public ICollection<Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember> GetBlockOutputParameter()
        {
            return m_outputSections;
        }
        #endregion

        #region IBlockParameterCollector Members


        public ICollection<Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember> GetBlockReturnParameter()
        {
            return m_returnSections;
        }
        #endregion
    }
}
