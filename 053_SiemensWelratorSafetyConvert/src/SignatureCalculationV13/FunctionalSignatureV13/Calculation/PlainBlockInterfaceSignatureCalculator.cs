namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    using System.Globalization;
    using Factories;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.BlockInterface;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Calculates a plain signature for a block interface
    /// </summary>
    internal class PlainBlockInterfaceSignatureCalculator : BaseBlockInterfaceSignatureCalculator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainBlockInterfaceSignatureCalculator"/> class.
        /// </summary>
        public PlainBlockInterfaceSignatureCalculator(IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberConverter dataMemberConverter, IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver, IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
            : base(blockInterfaceSignatureCalculatorFactory, dataMemberConverter, signatureFactory, dataMemberResolver, interfaceMemberDescriptionBuild)
        {
        }

        /// <summary>
        /// As the current version calculates a plain block's interface signature: an instance DB of a function
        /// block by its instance pass, any other block by its assigned members only; the CRC is closed after all
        /// relevant members were fed.
        /// </summary>
        public override IFSignatureValue CalculateInterfaceSignature(IFSignatureCrc crcCalculator, IFBlock block, FSignatureTypeGroup fSignatureTypeGroup)
        {
            m_PlainBlock = block;
            var relevancyChecker = this.BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(m_PlainBlock, m_PlainBlock);
            if (block is IFInstanceDataBlock idb && idb.HasFunctionBlock)
            {
                this.CheckForDataAndCalculateForIdb(block.Name, ref crcCalculator, relevancyChecker, fSignatureTypeGroup);
            }
            else
            {
                this.CheckForDataAndCalculateAssignedOnly(block.Name, ref crcCalculator, relevancyChecker, fSignatureTypeGroup);
            }
            return crcCalculator.CalcFuncSigCRC_End();
        }

        /// <summary>
        /// Gets the type name
        /// </summary>
        public override string GetTypeName(IInterfaceMember interfaceMember) => interfaceMember.TypeData.DisplayName;

        /// <summary>
        /// Gets the value as string
        /// </summary>
        public override string GetValue(IFDataMember fDataMember)
        {
            // A null or empty value skips conversion and yields an empty string.
            if (!string.IsNullOrEmpty(fDataMember.Value))
            {
                // Uppercasing with the invariant culture keeps the text the same whatever the
                // current culture.
                return this.DataMemberConverter.GetStringValue(fDataMember.TypeData.OperandType, fDataMember.GetValue<long>()).ToUpper(CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the position within the interface
        /// </summary>
        public override int GetPosition() => -1;

        /// <summary>
        /// Returns true, if the data member values are the same
        /// </summary>
        public override bool AreDataMemberValuesEqual(IFDataMember leftFDataMember, IFDataMember rightFDataMember, out string leftValue)
        {
            // If the left value cannot be read as a long, the members count as equal without
            // reading the right value. The right value is read only when the left one parses.
            if (leftFDataMember.TryGetValue(out long value))
            {
                if (value != rightFDataMember.GetValue<long>())
                {
                    // The left value is formatted only when the two differ, so callers get text
                    // only for a mismatch.
                    leftValue = this.DataMemberConverter.GetStringValue(leftFDataMember.TypeData.OperandType, value).ToUpper(CultureInfo.InvariantCulture);
                    return false;
                }
            }

            // Equal or unreadable values give an empty string.
            leftValue = string.Empty;
            return true;
        }

        /// <summary>
        /// Returns true, if the data member explicit value is available
        /// </summary>
        public override bool TryGetExplicitValue(IFDataMember fDataMember, out string explicitValue)
        {
            if (fDataMember.TryGetExplizitIdbValue(out long value))
            {
                explicitValue = this.DataMemberConverter.GetStringValue(fDataMember.TypeData.OperandType, value).ToUpper(CultureInfo.InvariantCulture);
                return true;
            }

            // With no explicit instance value, the output is empty and false is returned.
            explicitValue = string.Empty;
            return false;
        }
    }
}
