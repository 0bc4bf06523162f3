using System;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    /// <summary>
    /// Provides accesses for periphery identification.
    /// </summary>
    internal class PeripheryIdentificationAccessor : IPeripheryIdentificationAccessor
    {
        private readonly ICodedIdentificationCalculator m_CodedIdentificationCalculator;
        private readonly IAddressIdentificationCalculator m_AddressIdentificationCalculator;
        private readonly IFSignatureFactory m_FSignatureFactory;

        private readonly IBlockInterfaceSignatureCalculator m_BlockInterfaceSignatureCalculator;
        private readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;

        public PeripheryIdentificationAccessor(ICodedIdentificationCalculator codedIdentificationCalculator, IAddressIdentificationCalculator addressIdentificationCalculator,
            IFSignatureFactory fSignatureFactory, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
        {
            m_AddressIdentificationCalculator = addressIdentificationCalculator ?? throw new ArgumentNullException(nameof(addressIdentificationCalculator));
            m_CodedIdentificationCalculator = codedIdentificationCalculator ?? throw new ArgumentNullException(nameof(codedIdentificationCalculator));
            m_FSignatureFactory = fSignatureFactory ?? throw new ArgumentNullException(nameof(fSignatureFactory));
            m_BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory ?? throw new ArgumentNullException(nameof(blockInterfaceSignatureCalculatorFactory));
            m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator ?? throw new ArgumentNullException(nameof(blockInterfaceSignatureCalculator));
        }

        /// <summary>
        /// Gets the identification of an periphery access.
        /// </summary>
        /// <param name="identDataAccess">The ident data access of the periphery access.</param>
        /// <value>
        /// The identification of the periphery access.
        /// </value>
        public IFSignatureValue GetPeripheryIdentification(ISimpleAccessIdentDataAccess identDataAccess)
        {
            var identification = m_CodedIdentificationCalculator.GetCodedIdentification(identDataAccess);
            // UDT-typed I/O accessed as a whole, without a member, gets its identification
            // extended by the UDT's structure.
            if (!identDataAccess.HasDataMember && identDataAccess.IdentWrapper.HasUdt)
            {
                return GetCodedIdentificationOfUdtOverIo(identDataAccess, identification);
            }

            return identification;
        }

        /// <summary>
        /// Gets the address identification of an periphery access.
        /// </summary>
        /// <param name="identDataAccess">The ident data access of the periphery access.</param>
        /// <value>
        /// The address identification of the periphery access.
        /// </value>
        public IFSignatureValue GetAddressIdentification(ISimpleAccessIdentDataAccess identDataAccess)
        {
            return m_AddressIdentificationCalculator.GetAddressIdentification(identDataAccess);
        }

        /// <summary>
        /// Gets the f module of an periphery access.
        /// </summary>
        /// <param name="identDataAccess">The ident data access of the periphery access.</param>
        /// <value>
        /// The f module of the periphery access.
        /// </value>
        public IFModule GetFModule(ISimpleAccessIdentDataAccess identDataAccess)
        {
            return FindModule(identDataAccess);
        }

        /// <summary>
        /// Determines whether the specified ident data access is failsafe
        /// </summary>
        /// <param name="identDataAccess">The ident data access.</param>
        /// <value>
        /// <c>true</c> if the specified ident data access is failsafe; otherwise, <c>false</c>.
        /// </value>
        public bool IsFPeriphery(ISimpleAccessIdentDataAccess identDataAccess)
        {
            return m_CodedIdentificationCalculator.IsFPeriphery(identDataAccess);
        }

        private IFSignatureValue GetCodedIdentificationOfUdtOverIo(ISimpleAccessIdentDataAccess identDataAccess, IFSignatureValue codedIdentification)
        {
            // An order-invariant CRC, so reordering equal inputs does not change the result.
            IFSignatureCrc crc = m_FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);

            // The coded identification is fed first, so the result depends on both the I/O
            // identity and the UDT layout.
            crc.CalcFuncSigCRC_NextValue(codedIdentification);
            // Each member contributes its type name and its name, so renaming or retyping a member
            // changes the signature.
            foreach (var member in identDataAccess.IdentWrapper.Udt.UdtCompileInterface.Children)
            {
                crc.CalcFuncSigCRC_NextValue(GetTypeName(member));
                crc.CalcFuncSigCRC_NextValue(member.Name);
                if (member.IsUdt)
                {
                    // A fresh CRC per nested UDT keeps the sub-signature independent of the outer
                    // running state.
                    IFSignatureCrc subCrc = m_FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant);
                    // Nested UDTs are folded in as their whole interface signature rather than
                    // member by member at this level.
                    crc.CalcFuncSigCRC_NextValue(m_BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceDefinitionSignatureCalculator(m_BlockInterfaceSignatureCalculator).CalculateUdtInterfaceSignature(subCrc, member.Udt, new ValueDatas()));
                }
            }

            return crc.CurrentValue;
        }

        private IFModule FindModule(ISimpleAccessIdentDataAccess identDataAccess)
        {
            return m_CodedIdentificationCalculator.FindModule(identDataAccess);
        }

        /// <summary>
        /// Gets the type name from an <see cref="ICompileInterfaceMember"/>.
        /// </summary>
        /// <param name="compileInterfaceMember">The <see cref="ICompileInterfaceMember"/>.</param>
        /// <returns>The type name.</returns>
        public string GetTypeName(ICompileInterfaceMember compileInterfaceMember)
        {
            // Named value types carry their base type as well, so changing only the base type
            // still changes the name fed to the CRC.
            if (compileInterfaceMember.TypeData.ReferencesNamedValueType)
            {
                // Example form: "<DisplayName>_base_<common identifier of the base operand type>".
                return compileInterfaceMember.TypeData.DisplayName + "_base_" + m_BlockInterfaceSignatureCalculatorFactory.GetDataTypeMapper().GetCommonDataTypeIdentifier(compileInterfaceMember.TypeData.BaseOperandType);
            }

            return compileInterfaceMember.TypeData.DisplayName;
        }
    }
}
