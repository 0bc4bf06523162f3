using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Calculator for the CRC value combination of an UDT interface. This means the names, the types and the start values
    /// an UDT data block to add those to the CRC value of a block or another UDT.
    /// </summary>
    internal class UdtInterfaceStartValueSignatureCalculator : UdtInterfaceDefinitionSignatureCalculator
    {
        /// <summary>
        /// Not null-checked; a null resolver fails on the first member.
        /// </summary>
        private readonly IDataMemberResolver m_DataMemberResolver;

        /// <summary>
        /// Constructor with all mandatory parameters.
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculator">Block calculator.</param>
        /// <param name="dataMemberResolver">Resolver for getting the value.</param>
        /// <param name="descriptionBuild">Builder for the descriptions of the collected values.</param>
        public UdtInterfaceStartValueSignatureCalculator(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IDataMemberResolver dataMemberResolver, IInterfaceMemberDescriptionBuild descriptionBuild)
            : base(blockInterfaceSignatureCalculator, descriptionBuild)
        {
            m_DataMemberResolver = dataMemberResolver;
        }

        /// <inheritdoc/>
        protected override void CalculateUdtInterfaceSignatureForMember(ICompileInterfaceMember member, ref IFSignatureCrc crcCalculator, ValueDatas blockValues)
        {
            // The member is resolved first because the start value lives on the data member, not
            // on the compile interface member.
            var fDataMember = m_DataMemberResolver.ResolveDataMember(member);

            string startValue = BlockInterfaceSignatureCalculator.GetValue(fDataMember); // Get value from elementary data member.

            // Members without a start value, null or empty, are left out of both the CRC and
            // blockValues, so adding or clearing a start value changes the signature.
            if (!string.IsNullOrEmpty(startValue))
            {
                // Members with a value are hashed as name, type and value, in that order.
                AddUdtMemberToCRC(member, startValue, ref crcCalculator, blockValues);
            }
        }

        private void AddUdtMemberToCRC(ICompileInterfaceMember member, string value, ref IFSignatureCrc crcCalculator, ValueDatas blockValues)
        {
            string type = BlockInterfaceSignatureCalculator.GetTypeName(member);

            // Add the name to the CRC value.
            crcCalculator.CalcFuncSigCRC_NextValue(member.Name);
            // Add the type to the CRC value.
            crcCalculator.CalcFuncSigCRC_NextValue(type);
            // Add the start value to the CRC value.
            crcCalculator.CalcFuncSigCRC_NextValue(value);

            // Transfer the values to the calculated block values list if it was separate
            IValueData valueData = ValueData.Create(ValueDataType.Primitive);

            // Add the name
            AddSingleValue(member.Name, valueData,
                MakeDescription(InterfaceMemberValueType.CrcRelevantName, member.Name));

            // Add the type
            AddSingleValue(type, valueData,
                MakeDescription(InterfaceMemberValueType.TypeInformation, member.Name));

            // Add the start value
            AddSingleValue(value, valueData,
                MakeDescription(InterfaceMemberValueType.InitialValue, member.Name));

            // One grouped entry per hashed member, holding three elements: name, type and start
            // value.
            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.FullInterfaceMember, member.Name));
        }

        /// <summary>
        /// Overridden to leave out members that are UDTs with sections; their children are still returned.
        ///
        /// <inheritdoc />
        /// </summary>
        protected override IEnumerable<ICompileInterfaceMember> GetChildrenFirst(
            ICompileInterfaceMember compileInterfaceMember)
        {
            foreach (ICompileInterfaceMember child in compileInterfaceMember.Children)
            {
                foreach (ICompileInterfaceMember childChild in GetChildrenFirst(child))
                {
                    yield return childChild;
                }
            }

            // The children of a member that is an UDT with sections are still yielded above; only
            // the container itself is skipped, because it carries no start value of its own.
            if (compileInterfaceMember.AreYouNotA(DataMemberContext.Udt))
            {
                yield return compileInterfaceMember;
            }
        }
    }
}
