/*
 * Builds the signature entry for a struct member by reading each relevant child's value directly,
 * instead of handing children to per-child collectors. Depending on onlyExplicitValues, a child's
 * value comes either from the calculator's general value lookup or from an explicit value only.
 * AddSubMemberIfSet drops unset values, and the resulting name/type/value entries are nested in a
 * single Struct entry with section and position. The override replaces the multi-instance path
 * entirely, so no compensation is applied here.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal class StructDataMemberInterfaceSignatureCollector : CombinedTypeDataMemberInterfaceSignatureCollector
    {
        #region Constructor
        public StructDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
            : base(blockInterfaceSignatureCalculator, interfaceMemberDescriptionBuild)
        {
        }
        #endregion

        #region IDataMemberInterfaceSignatureCollectorInternal members
        public override void CollectForInterfaceSignature(IFDataMember fDataMember, ICompileInterfaceMember compileInterfaceMember, uint interfacePos,
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
            bool onlyExplicitValues, ValueDatas blockValues)
        {
            ValueDatas valueDataList = new ValueDatas();
            // There is no position counter here: each child entry is identified by its name
            // instead, unlike array elements.
            foreach (ICompileInterfaceMember compileInterfaceMemberChild in compileInterfaceMember.Children)
            {
                string relevancyCheckMemberName = m_BlockInterfaceSignatureCalculator.GetRelevancyCheckMemberName(compileInterfaceMemberChild);
                // Uses the same two-part relevancy test as array elements, with the checked name
                // taken from the calculator.
                if (interfaceMemberRelevancyChecker.IsCalculationRelevant(relevancyCheckMemberName)
                    && interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(relevancyCheckMemberName))
                {
                    IFDataMember childMember = fDataMember.GetChildByName(compileInterfaceMemberChild.Name);
                    string value;
                    // When onlyExplicitValues is false, the value comes from GetValue. When it is
                    // true, a child with no explicit value is skipped entirely.
                    if (!onlyExplicitValues)
                    {
                        value = m_BlockInterfaceSignatureCalculator.GetValue(childMember);
                        AddSubMemberIfSet(compileInterfaceMemberChild, value, valueDataList);
                    }
                    else if (m_BlockInterfaceSignatureCalculator.TryGetExplicitValue(childMember, out value))
                    {
                        AddSubMemberIfSet(compileInterfaceMemberChild, value, valueDataList);
                    }
                }
            }

            // Struct entries use the same section, position and nested-values order as the array
            // and multi-instance entries.
            IValueData valueData = ValueData.Create(ValueDataType.Struct);
            AddSingleValue(compileInterfaceMember.Section.ToString(), valueData, MakeDescription(InterfaceMemberValueType.Section, compileInterfaceMember.Name));
            AddSingleValue(interfacePos, valueData, MakeDescription(InterfaceMemberValueType.Position, compileInterfaceMember.Name));
            AddSingleValue(valueDataList, valueData, MakeDescription(InterfaceMemberValueType.Value, compileInterfaceMember.Name));

            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.Struct, compileInterfaceMember.Name));
        }
        #endregion
    }
}
