/*
 * Computes the start value part of a UDT's signature by walking its compile interface members
 * recursively. A nested UDT member gets its own value container, which its children fill. That
 * container is attached to the parent's values only when at least one descendant has a start
 * value. A leaf member with a non-empty start value feeds its name, type name and value into the
 * CRC and gets a matching entry in the block values. Leaves without a start value contribute
 * nothing.
 */
using Siemens.Welrator.Safety.Core.Common;
using Siemens.Welrator.Safety.Core.Common.Visualization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Globals;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class UdtInterfaceStartValueSignatureCalculator : UdtInterfaceDefinitionSignatureCalculator
    {


        public UdtInterfaceStartValueSignatureCalculator(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IDataMemberResolver dataMemberResolver, IInterfaceMemberDescriptionBuild descriptionBuild) : base(blockInterfaceSignatureCalculator, dataMemberResolver, descriptionBuild)
        {
        }

        protected override bool CalculateNestedTypeInterfaceSignatureForMember(ICompileInterfaceMember member, IFSignatureCrc crcCalculator, IValueDatas blockValues, bool withValues = false)
        {
            bool interfaceSignatureCalculated = false;
            if (member.AreYouA(DataMemberContext.Udt))
            {
                (IValueDatas nestedTypeValues, IValueData udtValue) nestedTypeValues = this.CreateNestedTypeValueDatas(member, crcCalculator, false);
                foreach (ICompileInterfaceMember child in member.Children)
                {
                    // The non-short-circuiting |= visits every child even after one has reported a
                    // value, so each start value still reaches the CRC.
                    interfaceSignatureCalculated |= this.CalculateNestedTypeInterfaceSignatureForMember(child, crcCalculator, nestedTypeValues.nestedTypeValues);
                }

                if (interfaceSignatureCalculated)
                {
                    // Example: a UDT with member A = 5 and member B without a start value hashes
                    // only A and returns true, so its container is added here. If neither had a
                    // value, the UDT would leave no entry, and the parent would decide by its
                    // other members.
                    blockValues.Add(nestedTypeValues.udtValue, MakeDescription(InterfaceMemberValueType.UdtStartValueNestedType, member.Udt.Name));
                }
            }
            else
            {
                IFDataMember dataMember = m_DataMemberResolver.ResolveDataMember(member);
                IBisCalculationData bisCalculationData = BlockInterfaceSignatureCalculator.CreateBisCalculationData(dataMember, member);
                var value = bisCalculationData.GetValue();
                // Null and empty are treated alike, so such a member adds nothing to the CRC and
                // reports false.
                if (!string.IsNullOrEmpty(value))
                {
                    AddUdtMemberToCrc(bisCalculationData, value, ref crcCalculator, blockValues);
                    interfaceSignatureCalculated = true;
                }
            }

            return interfaceSignatureCalculated;
        }

        private void AddUdtMemberToCrc(IBisCalculationData bisCalculationData, string value, ref IFSignatureCrc crcCalculator, IValueDatas blockValues)
        {
            string typeName = bisCalculationData.GetTypeName();

            // The CRC order of name, type name, value is part of the signature; reordering these
            // calls changes every signature computed here.
            crcCalculator.CalcFuncSigCRC_NextValue(bisCalculationData.GetName());
            crcCalculator.CalcFuncSigCRC_NextValue(typeName);
            crcCalculator.CalcFuncSigCRC_NextValue(value);

            // The primitive entry records the same three strings in the same order, so the
            // displayed values match what was hashed.
            var valueData = ValueData.Create(ValueDataType.Primitive);
            AddSingleValue(bisCalculationData.GetName(), valueData, MakeDescription(InterfaceMemberValueType.UdtStartValueMemberName, bisCalculationData.GetName()));
            AddSingleValue(typeName, valueData, MakeDescription(InterfaceMemberValueType.UdtStartValueMemberTypeName, bisCalculationData.GetName()));
            AddSingleValue(value, valueData, MakeDescription(InterfaceMemberValueType.UdtStartValueMemberStartValue, bisCalculationData.GetName()));
            
            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.UdtStartValueMemberName , bisCalculationData.GetName()));
        }
    }
}
