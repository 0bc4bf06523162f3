/*
 * Collects the signature values of an array whose elements are of a combined type. Each element of
 * the compile interface member is matched by name to a child of the data member. The element is
 * then handed to the collector that the factory picks for it, and its values gather in a local
 * list. That list becomes the last part of a single array entry, after the section, the interface
 * position and, for user array based data, the array length. The finished entry is appended to the
 * caller's block values.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Core.Common.Visualization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class ArrayDataMemberInterfaceSignatureCollector : ElementaryDataMemberInterfaceSignatureCollector
    {
        public ArrayDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IInterfaceMemberDescriptionBuild descriptionVisualization) : base(blockInterfaceSignatureCalculator, descriptionVisualization)
        {
        }

        /// <inheritdoc />
        public override bool IsOfCombinedType => true;

        public override void CollectForInterfaceSignature(IBisCalculationData bisCalculationData, uint interfacePos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, ValueDatas blockValues)
        {
            var datas = new ValueDatas();
            // Positions count from zero in child order, whatever the declared bounds, so
            // array[1..2] gives its cells the positions 0 and 1.
            uint cellPosition = 0U;
            // Keyed by name so each compile interface child can find its data member child;
            // Dictionary.Add throws if two children share a name.
            IDictionary<string, IFDataMember> childrenMember = new Dictionary<string, IFDataMember>();
            bisCalculationData.DataMember.Children.ForEach(t => childrenMember.Add(t.Name, t));


            foreach (var valuedArrayContainer in bisCalculationData.CompileInterfaceMember.Children)
            {
                // The indexer throws KeyNotFoundException when a compile interface child has no
                // data member child of the same name.
                var arrayCell = childrenMember[((IInterfaceMember)valuedArrayContainer).Name];
                // Element values go into the local datas rather than blockValues, so they end up
                // nested inside this array's entry instead of beside it.
                m_BlockInterfaceSignatureCalculator.CompileInterfaceMemberInterfaceSignatureCollectorFactory
                    .GetCompileInterfaceMemberInterfaceSignatureCalculator(m_BlockInterfaceSignatureCalculator, valuedArrayContainer)
                    .CollectForInterfaceSignature(bisCalculationData.CreateForChild(arrayCell, valuedArrayContainer),cellPosition, interfaceMemberRelevancyChecker, onlyExplicitValues, datas);
                ++cellPosition;
            }

            //  --> array[1..2]{(1,...), (2,...)}     
            var valueData = ValueData.Create(ValueDataType.Array);

            // Section: [1..2]
            AddSingleValue(bisCalculationData.GetSection(), valueData, MakeDescription(InterfaceMemberValueType.ArrayWithCombinedTypeSectionAsString, bisCalculationData.CompileInterfaceMember.Name));

            // Position: 1
            AddSingleValue(interfacePos, valueData, MakeDescription(InterfaceMemberValueType.ArrayWithCombinedTypeInterfacePosition, bisCalculationData.CompileInterfaceMember.Name));

            // Arraylength: 2
            if (bisCalculationData.IsUserArrayBased)
            {
                AddSingleValue(bisCalculationData.GetArrayLength(), valueData, MakeDescription(InterfaceMemberValueType.ArrayWithCombinedTypeArrayLength, bisCalculationData.CompileInterfaceMember.Name));
            }

            // (1,...), (2,...)
            AddSingleValue(datas, valueData, MakeDescription(InterfaceMemberValueType.ArrayWithCombinedTypeDatas, bisCalculationData.CompileInterfaceMember.Name));
            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.ArrayWithCombinedType, bisCalculationData.CompileInterfaceMember.Name));
        }
    }
}
