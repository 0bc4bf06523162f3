/*
 * Builds the signature entry for a struct-typed interface member from the struct's own children.
 * No nested block calculation and no compensation are involved. Each child that passes the
 * relevancy checks is turned into child calculation data and added as a name, type and value
 * triple. Depending on the caller, every set value or only explicit values are used. The collected
 * triples are then wrapped with section and offset into one Struct value appended to the block's
 * values.
 */
using Siemens.Welrator.Safety.Core.SignatureService.UdtSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation 
{
    /// <summary>
    /// Provides functionality to collect the data for the data member interface signature of <see cref="ICompileInterfaceMemberStruct"/>.
    /// </summary>
    internal class StructDataMemberInterfaceSignatureCollector : CombinedTypeDataMemberInterfaceSignatureCollector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StructDataMemberInterfaceSignatureCollector"/> class.
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculator">Reference to the interface signature <see cref="BlockInterfaceSignatureCalculator"/>
        /// from where the data collecting is invoked.</param>
        /// <param name="interfaceMemberDescriptionBuild">For creating descriptions</param>
        public StructDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, Siemens.Welrator.Safety.Interface.IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
            : base(blockInterfaceSignatureCalculator, interfaceMemberDescriptionBuild)
        {
        }

        /// <see cref="IInterfaceMemberSignatureCollector.CollectForInterfaceSignature"/>
        public override void CollectForInterfaceSignature(IBisCalculationData bisCalculationData,
            uint interfacePos, 
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
            bool onlyExplicitValues,
            ValueDatas blockValues)
        {
            // Gathers the children's triples so that they end up as a single nested entry of the
            // struct.
            var structValueDatas = new ValueDatas();
            // Children are visited in the compile interface order, which fixes the order of their
            // triples.
            foreach (ICompileInterfaceMember childCompileInterfaceMember in bisCalculationData.CompileInterfaceMember.Children)
            {
                // The first check works on the compile interface member alone, before its data
                // member is looked up.
                if (interfaceMemberRelevancyChecker.IsSkippable(childCompileInterfaceMember)) continue;

                // The data member is matched by the child's name; the second relevancy check is
                // applied to it.
                IFDataMember dataMemberOfChildCompileInterfaceMember = bisCalculationData.DataMember.GetChildByName(childCompileInterfaceMember.Name);
                if (!interfaceMemberRelevancyChecker.IsCalculationRelevant(dataMemberOfChildCompileInterfaceMember))
                {
                    continue;
                }

                // Child calculation data pairs the matched data member with the compile member, so
                // the name, type and value come from the child.
                IBisCalculationData childBisCalculationData = bisCalculationData.CreateForChild(dataMemberOfChildCompileInterfaceMember, childCompileInterfaceMember);
                // Without the explicit-only flag, the child's value is used whatever its source.
                // An empty value still adds nothing.
                if (!onlyExplicitValues)
                {
                    string value = childBisCalculationData.GetValue();
                    AddSubMemberIfSet(childBisCalculationData, value, structValueDatas);
                }
                else if (childBisCalculationData.TryGetExplicitValue(out var value))
                {
                    // In explicit-only mode, children without an explicit value are left out
                    // entirely.
                    AddSubMemberIfSet(childBisCalculationData, value, structValueDatas);
                }
            }
            
            // Even when every child was skipped, a Struct entry with section, offset and an empty
            // list is still added.
            IValueData structValueData = ValueData.Create(ValueDataType.Struct);
            AddSingleValue(bisCalculationData.GetSection(), 
                structValueData, MakeDescription(InterfaceMemberValueType.Section, bisCalculationData.CompileInterfaceMember.Name));
            AddSingleValue(interfacePos,
                structValueData, MakeDescription(InterfaceMemberValueType.Offset, bisCalculationData.CompileInterfaceMember.Name));
            // The children's list is stored under the Compensation description, as in the
            // multi-instance case.
            AddSingleValue(structValueDatas,
                structValueData, MakeDescription(InterfaceMemberValueType.Compensation, bisCalculationData.CompileInterfaceMember.Name));


            // The struct is added to the block's values as one entry, described as Struct.
            blockValues.Add(structValueData, MakeDescription(InterfaceMemberValueType.Struct, bisCalculationData.CompileInterfaceMember.Name));
        }
    }
}
