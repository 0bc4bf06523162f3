/*
 * Adds one operation to a container. It creates an "Operation" container whose first child is one
 * "Operator" element, followed by one "Operand" element per operand info, in the info's order. All
 * operand descriptions are calculated through factory-made operand builders before any element is
 * created. The operator carries the operation type's code from the map and the common data type
 * identifiers of source and destination. It also carries a flag saying whether those types count,
 * a CRC-based identifier over related macro interface parameters, and a debug string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    class SystemCodeStructureOperationBuilder : ISystemCodeStructureOperationBuilder
    {
        private readonly ISystemCodeStructureBuilderFactory m_SystemCodeStructureBuilderFactory;
        private readonly IFunctionalElementFactory m_FunctionalElementFactory;
        private readonly ISystemCodeOperationCalculationInfo m_SystemCodeOperationCalculationInfo;
        private readonly IDictionary<SystemCodeOperationType, uint> m_OperationTypeMap;
        private readonly HashSet<TypeClass> m_IgnoredTypeIdenitifers;
        private readonly IFSignatureFactory m_FSignatureFactory;
        private readonly IDataTypeMapper m_DataTypeMapper;

        /// <summary>
        /// Arguments are stored without null checks; the factory supplies all of them.
        /// </summary>
        public SystemCodeStructureOperationBuilder(ISystemCodeStructureBuilderFactory systemCodeStructureBuilderFactory, IFunctionalElementFactory functionalElementFactory, ISystemCodeOperationCalculationInfo systemCodeOperationCalculationInfo, IDictionary<SystemCodeOperationType, uint> operationTypeMap, IDataTypeMapper dataTypeMapper, HashSet<TypeClass> ignoredTypeIdenitifers,IFSignatureFactory fSignatureFactory)
        {
            m_SystemCodeStructureBuilderFactory = systemCodeStructureBuilderFactory;
            m_FunctionalElementFactory = functionalElementFactory;
            m_SystemCodeOperationCalculationInfo = systemCodeOperationCalculationInfo;
            m_OperationTypeMap = operationTypeMap;
            m_DataTypeMapper = dataTypeMapper;
            m_IgnoredTypeIdenitifers = ignoredTypeIdenitifers;
            m_FSignatureFactory = fSignatureFactory;
        }

        public void BuildIn(IContainerFunctionalElement containerFunctionalElement)
        {
            if (containerFunctionalElement == null)
            {
                throw new ArgumentNullException("containerFunctionalElement");
            }
            // ToList forces every operand calculation to run first, so an exception there leaves
            // the container untouched.
            var operandDescriptonBuildDatas = GetOperandDescriptionBuildDatas().ToList();
            var operationFunctionalElement = CreateOperationFunctionalElement(containerFunctionalElement);
            // The operator is added before the loop below, which makes it the first child of the
            // operation, ahead of the operands.
            AddOperatorElement(operationFunctionalElement);
            
            foreach(OperandDescriptonBuildData operandDescriptonBuildData in operandDescriptonBuildDatas)
            {
                var operandFunctionalElement = m_FunctionalElementFactory.GetOperandFunctionalElement(operationFunctionalElement, "Operand", operandDescriptonBuildData.OperandDescriptionData);
                operationFunctionalElement.AddChildElement(operandFunctionalElement);
            }
        }

        private IEnumerable<OperandDescriptonBuildData> GetOperandDescriptionBuildDatas()
        {
            foreach (ISystemCodeOperandCalculationInfo operandCalculationInfo in m_SystemCodeOperationCalculationInfo.OperandInfos)
            {
                ISystemCodeStructureOperandBuilder operandCalculator = m_SystemCodeStructureBuilderFactory.CreateSystemCodeOperandCalculation(operandCalculationInfo);
                yield return operandCalculator.CalculateCodeOperandDescription();
            }
        }

        private IContainerFunctionalElement CreateOperationFunctionalElement(IContainerFunctionalElement containerFunctionalElement)
        {
            var operationFunctionalElement = m_FunctionalElementFactory.GetOperationFunctionalElement(containerFunctionalElement, "Operation");
            containerFunctionalElement.AddChildElement(operationFunctionalElement);
            return operationFunctionalElement;
        }

        private void AddOperatorElement(IContainerFunctionalElement operationFunctionalElement)
        {
            // Type identifiers count only when neither the source nor the destination type class
            // is in the ignored set.
            bool typeIdentifiersAreRelevant = !m_IgnoredTypeIdenitifers.Contains(m_SystemCodeOperationCalculationInfo.SrcType) && !m_IgnoredTypeIdenitifers.Contains(m_SystemCodeOperationCalculationInfo.DestType);
            uint relatedMacroInterfaceIdentifier = GetRelatedMacroInterfaceIdentifier();

            // The map indexer throws KeyNotFoundException for an operation type that has no code.
            var operatorDescriptionData = m_FunctionalElementFactory.GetOperatorDescriptionData(
                m_OperationTypeMap[m_SystemCodeOperationCalculationInfo.OperationType],
                m_DataTypeMapper.GetCommonDataTypeIdentifier(m_SystemCodeOperationCalculationInfo.SrcType),
                m_DataTypeMapper.GetCommonDataTypeIdentifier(m_SystemCodeOperationCalculationInfo.DestType),
                typeIdentifiersAreRelevant,
                relatedMacroInterfaceIdentifier,
                GetDebugInfo(typeIdentifiersAreRelevant, relatedMacroInterfaceIdentifier));


            var operatorFunctionalElement = m_FunctionalElementFactory.GetOperatorFunctionalElement(operationFunctionalElement, "Operator", operatorDescriptionData);
            operationFunctionalElement.AddChildElement(operatorFunctionalElement);
        }

        private uint GetRelatedMacroInterfaceIdentifier()
        {
            // Name, section and operand type of each parameter are fed to the CRC in parameter
            // order, so reordering the parameters changes the identifier. With no parameters, the
            // result is the fresh CRC's current value.
            IFSignatureCrc fSignatureCrc = m_FSignatureFactory.CreateFSignatureCrc(FSignatureTypeGroup.FunctionalSignature);
            foreach(IInterfaceParameter relatedMacroInterfaceParameter in m_SystemCodeOperationCalculationInfo.RelatedMacroInterfaceParameters)
            {
                fSignatureCrc.CalcFuncSigCRC_NextValue(relatedMacroInterfaceParameter.Name);
                fSignatureCrc.CalcFuncSigCRC_NextValue(relatedMacroInterfaceParameter.Section.ToString());
                fSignatureCrc.CalcFuncSigCRC_NextValue(relatedMacroInterfaceParameter.DataType.OperandType.ToString());
            }
            return fSignatureCrc.CurrentValue.GetValue<uint>();
        }

        /// <summary>
        /// Example: a PlainMove whose types count and that has related parameters gives
        /// "PlainMove_&lt;src&gt;_&lt;dest&gt;_&lt;identifier&gt;". When the types are ignored and
        /// there are no parameters, the result is just "PlainMove". The identifier is always
        /// computed, but it only appears here when parameters exist.
        /// </summary>
        private string GetDebugInfo(bool typeIdentifiersAreRelevant, uint relatedMacroInterfaceIdentifier)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            result.Append(m_SystemCodeOperationCalculationInfo.OperationType.ToString());
            if (typeIdentifiersAreRelevant)
            {
                result.Append("_");
                result.Append(m_SystemCodeOperationCalculationInfo.SrcType);
                result.Append("_");
                result.Append(m_SystemCodeOperationCalculationInfo.DestType);
            }
            if(m_SystemCodeOperationCalculationInfo.RelatedMacroInterfaceParameters.Any())
            {
                result.Append("_");
                result.Append(relatedMacroInterfaceIdentifier);
            }
            return result.ToString();
        }
    }
}
