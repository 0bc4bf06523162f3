/*
 * Immutable record of one parameter line in the failsafe printout: the block and network where it
 * is used, the runtime group, what is called, and the parameter's name and value. The callee names
 * are derived on access: an explicit callee instruction string takes precedence, with fallbacks to
 * the called block data. The shorter constructor passes null for both the using block and the
 * called block.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
    internal class FailsafePrintDataParameter : IFailsafePrintDataParameter
    {
        #region Fields

        /// <summary>
        /// When non-empty, this overrides the names returned by CalleeInstruction and
        /// NameOfCalledBlock.
        /// </summary>
        private readonly string m_CalleeInstruction;
        private readonly NameOfCalledBlockData m_NameOfCalledBlockData;
        private readonly string m_RuntimegroupName;
        private readonly string m_ParameterName;
        private readonly string m_ParameterValue;

        #endregion Fields

        #region Structors

        /// <summary>
        /// Forwards to the full constructor with both UsedInBlock and CalledBlock set to null.
        /// </summary>
        internal FailsafePrintDataParameter(NameOfCalledBlockData nameOfCalledBlockData, string calleeInstruction, 
                                            string networkNr, string runtimegroup, string parameterName, string parameterValue, 
                                            FailsafePrintParameterTypeKey typeKey) 
            : this(nameOfCalledBlockData, calleeInstruction, networkNr, runtimegroup, parameterName, parameterValue, typeKey, null, null)
        {
        }

        internal FailsafePrintDataParameter(NameOfCalledBlockData nameOfCalledBlockData, string calleeInstruction,
                                      string networkNr, string runtimegroup, string parameterName, string parameterValue,
                                      FailsafePrintParameterTypeKey typeKey, IOfflineBlockBase usedInBlock, IOfflineBlockBase calledBlock)
        {
            m_NameOfCalledBlockData = nameOfCalledBlockData;
            m_CalleeInstruction = calleeInstruction;
            // The network is kept as text and parsed to a number only when UsedInBlockNetwork is
            // read.
            UsedInBlockNetworkName = networkNr;
            m_RuntimegroupName = runtimegroup;
            m_ParameterName = parameterName;
            m_ParameterValue = parameterValue;
            TypeKey = typeKey;
            UsedInBlock = usedInBlock;
            CalledBlock = calledBlock;
        }

        #endregion Structors

        #region Implementation of IFailsafePrintDataParameter

        /// <summary>
        /// The offline block the parameter is used within. May be null.
        /// </summary>
        public IOfflineBlockBase UsedInBlock { get; }

        /// <summary>
        /// The network number of the parameter. May be 0 in for normal library use cases.
        /// </summary>
        public int UsedInBlockNetwork
        {
            get
            {
                int network;
                // Parsed on each read; "12" gives 12, while null, "" or a non-numeric text such as
                // "N3" gives 0.
                if (!String.IsNullOrEmpty(UsedInBlockNetworkName) &&
                    Int32.TryParse(UsedInBlockNetworkName, out network))
                    return network;
                return 0;
            }
        }

        public string UsedInBlockNetworkName { get; }
               
        #region Callee
        /// <summary>
        /// Always the block name from the called block data, ignoring the explicit callee
        /// instruction.
        /// </summary>
        public string CalleeName
        {
            get
            {
                return m_NameOfCalledBlockData.NameOfCalledBlock;
            }
        }

        #endregion Callee

        #region UsedInRuntimegroup

        public MultiLanguageString UsedInRuntimegroup
        {
            get
            {
                // Null and empty both become an empty-string MultiLanguageString, so null is never
                // passed to its constructor.
                if (String.IsNullOrEmpty(m_RuntimegroupName))
                {
                    return new MultiLanguageString(String.Empty);
                }

                return new MultiLanguageString(m_RuntimegroupName);
            }
        }

        #endregion UsedInRuntimegroup

        #region CalleeInstruction
        public string CalleeInstruction
        {
            get
            {
                // Fallback order: the explicit callee instruction, then the instruction name if
                // the data has one, then the called block name; for example, a null explicit value
                // with HasInstructionName true returns InstructionName.
                if (!String.IsNullOrEmpty(m_CalleeInstruction))
                {
                    return m_CalleeInstruction;
                }

                if (m_NameOfCalledBlockData.HasInstructionName)
                {
                    return m_NameOfCalledBlockData.InstructionName;
                }

                return m_NameOfCalledBlockData.NameOfCalledBlock;
            }
        }

        #endregion CalleeInstruction

        /// <summary>
        /// The offline block which is called. May be null for plc lib instructions and for fsObjects.
        /// </summary>
        public IOfflineBlockBase CalledBlock { get; }

        #region NameOfCalledBlock
        public string NameOfCalledBlock
        {
            get
            {
                // Like CalleeInstruction, but skips the instruction name and falls back directly
                // to the called block name.
                if (!String.IsNullOrEmpty(m_CalleeInstruction))
                {
                    return m_CalleeInstruction;
                }

                return m_NameOfCalledBlockData.NameOfCalledBlock;
            }
        }

        #endregion NameOfCalledBlock

        #region Parameter Names

        public MultiLanguageString ParameterName
        {
            get
            {
                // The stored string is turned into a MultiLanguageString by implicit conversion on
                // each read.
                return m_ParameterName;
            }
        }

        #endregion Parameter Names

        #region Parameter Values

        public MultiLanguageString ParameterValue
        {
            get
            {
                // Converted from the stored string in the same way as ParameterName.
                return m_ParameterValue;
            }
        }

        #endregion Parameter Values

        public FailsafePrintParameterTypeKey TypeKey { get; }

        #endregion Implementation of IFailsafePrintDataParameter
    }
}
