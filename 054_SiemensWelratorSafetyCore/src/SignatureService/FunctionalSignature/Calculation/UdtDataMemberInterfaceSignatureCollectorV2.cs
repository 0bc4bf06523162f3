using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.UdtSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Provides functionality to collect the data for the data member interface signature of <see cref="ICompileInterfaceMemberUdt"/>.
    /// </summary>
    internal class UdtDataMemberInterfaceSignatureCollectorV2 : UdtDataMemberInterfaceSignatureCollectorV1
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UdtDataMemberInterfaceSignatureCollectorV2"/> class.
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculator">Reference to the interface signature <see cref="BlockInterfaceSignatureCalculator"/> from where the data collecting is invoked.</param>
        /// <param name="blockInterfaceSignatureCalculatorFactory">Factory to create <see cref="UdtInterfaceDefinitionSignatureCalculator"/> and <see cref="AttachedUdtInterfaceDefinitionSignatureCalculator"/></param>
        /// <param name="dataMemberResolver">Instance of <see cref="IDataMemberResolver"/></param>
        /// <param name="interfaceMemberDescriptionBuild">Instance of <see cref="IInterfaceMemberDescriptionBuild"/></param>
        public UdtDataMemberInterfaceSignatureCollectorV2(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberResolver dataMemberResolver, Siemens.Welrator.Safety.Interface.IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
            : base(blockInterfaceSignatureCalculator, blockInterfaceSignatureCalculatorFactory, dataMemberResolver, interfaceMemberDescriptionBuild)
        {
        }

        /// <summary>
        /// Integrate the interface definition of the UDT to be calculated.
        /// </summary>
        /// <param name="compileInterfaceMember">The member whose UDT interface definition is integrated.</param>
        /// <param name="subValueDatas">Receives the values of the UDT interface definition.</param>
        protected override void IntegrateUdtInterfaceDefinition(ICompileInterfaceMember compileInterfaceMember, ValueDatas subValueDatas)
        {
            // The UDT interface definition is calculated with a new CRC that uses the
            // order-invariant algorithm. The values of the definition are written into
            // subValueDatas instead of being returned, which is what this override changes
            // compared to its base class.
            m_BlockInterfaceSignatureCalculatorFactory
                .GetUdtInterfaceDefinitionSignatureCalculator(m_BlockInterfaceSignatureCalculator)
                .CalculateUdtInterfaceSignatureWithValue(m_BlockInterfaceSignatureCalculator.FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant), compileInterfaceMember.Udt, subValueDatas);
        }
    }
}
