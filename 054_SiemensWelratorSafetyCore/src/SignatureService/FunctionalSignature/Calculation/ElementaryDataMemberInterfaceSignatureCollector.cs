/*
 * Turns one member without inner members into a primitive record for a block's interface
 * signature. CollectForInterfaceSignature picks the value to use, and AddToBlockValuesIfSet packs
 * section, position, type name and that value into one IValueData, then adds it to the caller's
 * ValueDatas. Every element and the record get description infos built from the member's name
 * through the description builder. A member whose chosen value is null or empty adds nothing.
 */
using System;

using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class ElementaryDataMemberInterfaceSignatureCollector : IDataMemberInterfaceSignatureCollector
    {
        protected readonly IBlockInterfaceSignatureCalculatorInternal m_BlockInterfaceSignatureCalculator;
        private readonly IInterfaceMemberDescriptionBuild m_DescriptionVisualization;

        public ElementaryDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IInterfaceMemberDescriptionBuild descriptionVisualization)
        {
            if (blockInterfaceSignatureCalculator == null)
            {
                throw new ArgumentNullException("blockInterfaceSignatureCalculator");
            }

            m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
            m_DescriptionVisualization = descriptionVisualization;
        }

        /// <summary>
        /// Virtual, so derived collectors can report a different answer; this one always reports
        /// false.
        /// </summary>
        public virtual bool IsOfCombinedType => false;

        public virtual void CollectForInterfaceSignature(IBisCalculationData bisCalculationData, uint interfacePos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, ValueDatas blockValues)
        {
            string text = string.Empty;

            // With onlyExplicitValues false the member's current value is always used. With true,
            // a value is added only when TryGetExplicitValue succeeds, so members without an
            // explicit value contribute nothing.
            if (!onlyExplicitValues)
            {
                text = bisCalculationData.GetValue();
                AddToBlockValuesIfSet(bisCalculationData, text, interfacePos, blockValues);
            }
            else if (bisCalculationData.TryGetExplicitValue(out text))
            {
                AddToBlockValuesIfSet(bisCalculationData, text, interfacePos, blockValues);
            }
        }

        private void AddToBlockValuesIfSet(IBisCalculationData bisCalculationData, string value, uint interfacePos, ValueDatas blockValues)
        {
            if (!string.IsNullOrEmpty(value))
            {
                string typeName = bisCalculationData.GetTypeName();
                int position = bisCalculationData.GetPosition();

                // A non-negative position from the calculation data replaces the caller's
                // interfacePos. For example, a position of 3 writes 3, while -1 keeps the value
                // that was passed in.
                if (position >= 0)
                {
                    interfacePos = (uint)position;
                }

                IValueData valueData = ValueData.Create(ValueDataType.Primitive);

                // The elements go into the record in this fixed order: section, interface
                // position, type name, value.
                AddSingleValue(bisCalculationData.GetSection(), valueData, MakeDescription(InterfaceMemberValueType.Section, bisCalculationData.CompileInterfaceMember.Name));
                AddSingleValue(interfacePos, valueData, MakeDescription(InterfaceMemberValueType.InterfacePosition, bisCalculationData.CompileInterfaceMember.Name));
                AddSingleValue(typeName, valueData, MakeDescription(InterfaceMemberValueType.TypeName, bisCalculationData.CompileInterfaceMember.Name));
                AddSingleValue(value, valueData, MakeDescription(InterfaceMemberValueType.InterfaceValue, bisCalculationData.CompileInterfaceMember.Name));

                blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.BlockInterfaceMemberElement, bisCalculationData.CompileInterfaceMember.Name));
            }
        }

        protected void AddSingleValue(object elem, IValueData valueData, IMemberDescriptionInfo descriptionInfo)
        {
            IValueDataElement valueDataElement = ValueDataElement.Create(elem, descriptionInfo);
            valueData.AddDataElement(valueDataElement);
        }

        protected IMemberDescriptionInfo MakeDescription(InterfaceMemberValueType memberValueType, string partEntity)
        {
            return m_DescriptionVisualization.CreateInterfaceMemberPartInfo(memberValueType, partEntity);
        }
    }
}
