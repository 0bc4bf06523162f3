/*
 * Produces the signature entry for an array member. Each element that passes both relevancy checks
 * goes to a collector that the factory picks for that element. The values gathered this way are
 * nested inside one Array entry, together with the array's section and interface position. Element
 * collectors write into a local list and never straight into the block's list, so the whole array
 * reaches the caller's list as a single item.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal class ArrayDataMemberInterfaceSignatureCollector : ElementaryDataMemberInterfaceSignatureCollector
    {
        #region Constructor
        public ArrayDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IInterfaceMemberDescriptionBuild descriptionVisualization)
            : base(blockInterfaceSignatureCalculator, descriptionVisualization)
        {
        }
        #endregion

        #region IDataMemberInterfaceSignatureCollectorInternal members
        /// <summary>
        /// Returns true because the entry built below holds a nested list of element values rather
        /// than one primitive, even though the class derives from the elementary collector.
        /// </summary>
        public override bool IsOfCombinedType
        {
            get { return true; }
        }

        public override void CollectForInterfaceSignature(IFDataMember fDataMember, ICompileInterfaceMember compileInterfaceMember, uint interfacePos,
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
            bool onlyExplicitValues, ValueDatas blockValues)
        {
            ValueDatas valueDataList = new ValueDatas();
            // Element position passed to each sub-collector. It counts every child, so skipped
            // elements leave gaps: for children a, b and c where b is not relevant, a gets
            // position 0 and c gets position 2.
            uint i = 0;
            foreach (ICompileInterfaceMember compileInterfaceMemberChild in compileInterfaceMember.Children)
            {
                string relevancyCheckMemberName = m_BlockInterfaceSignatureCalculator.GetRelevancyCheckMemberName(compileInterfaceMemberChild);
                // An element is collected only when it is relevant to the calculation and can also
                // carry a user-defined value. The name checked is supplied by the block calculator
                // rather than taken straight from the child.
                if (interfaceMemberRelevancyChecker.IsCalculationRelevant(relevancyCheckMemberName)
                    && interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(relevancyCheckMemberName))
                {
                    IFDataMember childMember = fDataMember.GetChildByName(compileInterfaceMemberChild.Name);
                    // The collector is chosen for this particular element, and it receives the
                    // element's index and the shared local list.
                    IDataMemberInterfaceSignatureCollector subCollector = m_BlockInterfaceSignatureCalculator.CompileInterfaceMemberInterfaceSignatureCollectorFactory.GetCompileInterfaceMemberInterfaceSignatureCalculator
                        (m_BlockInterfaceSignatureCalculator, compileInterfaceMemberChild);
                    subCollector.CollectForInterfaceSignature(childMember, compileInterfaceMemberChild, i, interfaceMemberRelevancyChecker, onlyExplicitValues, valueDataList);
                }
                i++;
            }

            // The entry layout is section, then position, then the nested values, in that order.
            // The struct and multi-instance collectors build their entries in the same order.
            IValueData valueData = ValueData.Create(ValueDataType.Array);
            AddSingleValue(compileInterfaceMember.Section.ToString(), valueData, MakeDescription(InterfaceMemberValueType.Section, compileInterfaceMember.Name));
            AddSingleValue(interfacePos, valueData, MakeDescription(InterfaceMemberValueType.Position, compileInterfaceMember.Name));
            AddSingleValue(valueDataList, valueData, MakeDescription(InterfaceMemberValueType.Value, compileInterfaceMember.Name));

            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.ArrayMember, compileInterfaceMember.Name));
        }
        #endregion
    }
}
