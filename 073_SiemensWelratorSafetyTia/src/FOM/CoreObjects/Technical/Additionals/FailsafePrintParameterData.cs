/*
 * Exposes the print data of one failsafe callee parameter through IFailsafePrintParameterData by
 * reading each property straight from the wrapped element on every access; nothing is copied at
 * construction.
 */
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Interfaces.Identifiers;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FailsafePrintParameterData : IFailsafePrintParameterData
    {
        readonly FCalleeParameterPrintDataElement m_PrintDataElement;

        internal FailsafePrintParameterData(FCalleeParameterPrintDataElement printDataElement)
        {
            m_PrintDataElement = printDataElement;
        }

        public string ParameterName => m_PrintDataElement.ParameterName;

        public string ParameterSourceName => m_PrintDataElement.ParameterSourceName;

        public string ParameterValue => m_PrintDataElement.ParameterValue;

        public int TypeKey => m_PrintDataElement.TypeKey;

        public string UsedInNetworkNumber => m_PrintDataElement.UsedInNetworkNumber;

        public string UsedInstanceData => m_PrintDataElement.UsedInstanceData;

        public string InstructionName => m_PrintDataElement.InstructionName;

        public string UsedInRuntimegroupForPrint => m_PrintDataElement.UsedInRuntimegroupForPrint;

        /// <summary>
        /// Maps to the element's Instruction, which is a different member from InstructionName.
        /// </summary>
        public string CalleeInstruction => m_PrintDataElement.Instruction;

        /// <summary>
        /// Both Has flags test only for null, so an empty string counts as present.
        /// </summary>
        public bool HasInstructionName => InstructionName != null;

        public bool HasUsedInRuntimegroupForPrint => UsedInRuntimegroupForPrint != null;
    }
}
