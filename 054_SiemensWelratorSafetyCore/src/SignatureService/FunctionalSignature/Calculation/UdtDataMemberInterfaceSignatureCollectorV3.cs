using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.UdtSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Provides functionality to collect the data for the data member interface signature of <see cref="ICompileInterfaceMemberUdt"/>.
    /// </summary>
    internal class UdtDataMemberInterfaceSignatureCollectorV3 : UdtDataMemberInterfaceSignatureCollectorV2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UdtDataMemberInterfaceSignatureCollectorV3"/> class.
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculator">Reference to the interface signature <see cref="BlockInterfaceSignatureCalculator"/> from where the data collecting is invoked.</param>
        /// <param name="blockInterfaceSignatureCalculatorFactory">Factory to create <see cref="UdtInterfaceDefinitionSignatureCalculator"/> and <see cref="AttachedUdtInterfaceDefinitionSignatureCalculator"/></param>
        /// <param name="dataMemberResolver">Instance of <see cref="IDataMemberResolver"/></param>
        /// <param name="interfaceMemberDescriptionBuild">Instance of <see cref="Siemens.Simatic.Safety.Interface.IInterfaceMemberDescriptionBuild"/></param>
        public UdtDataMemberInterfaceSignatureCollectorV3(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberResolver dataMemberResolver, Siemens.Welrator.Safety.Interface.IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
            : base(blockInterfaceSignatureCalculator, blockInterfaceSignatureCalculatorFactory, dataMemberResolver, interfaceMemberDescriptionBuild)
        {
        }

        /// <summary>
        /// Collects the members of a nested UDT and adds them as one value to its parent UDT.
        /// </summary>
        /// <returns>True if the member was treated.</returns>
        protected override bool HandleUdtAsMember(IContainedMembers udtTypeInterfaceMemberOfParentUdt, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, IValueDatas subValueDatas, IBisCalculationData currCalculationData, ICompileInterfaceMember currUdtMember)
        {
            (IValueDatas ValueDatas, IValueData ValueData) nestedUdtValueDatas = CreateNestedUdtValueDatas(currUdtMember);

            // The nested UDT's definition is looked up in the parent UDT's definition by the
            // member name.
            IContainedMembers childU = udtTypeInterfaceMemberOfParentUdt.GetChildByName(currUdtMember.Name);
            // Nested members are written into their own collection. It is attached to the parent
            // only when collecting reports that it was needed. Otherwise nothing is added and
            // false tells the caller that the member was not handled here.
            if (CollectUdtMembersForInterfaceSignatureIfNeccessary(currCalculationData, 
                childU, 
                interfaceMemberRelevancyChecker, 
                onlyExplicitValues, 
                nestedUdtValueDatas.ValueDatas))
            {
                // The nested UDT is described with the IN_OUT value type and the name of its UDT
                // type, not the member name. The cast to IFObject gives access to that name.
                subValueDatas.Add(nestedUdtValueDatas.ValueData, MakeDescription(InterfaceMemberValueType.IN_OUT, currUdtMember.Udt.Name)); // Add current UDT as ValueData of its parent UDT

                return true;
            }

            return false;
        }
    }
}
