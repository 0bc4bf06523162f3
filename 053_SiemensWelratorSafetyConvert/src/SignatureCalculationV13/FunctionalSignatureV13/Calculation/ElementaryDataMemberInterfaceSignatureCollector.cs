using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Calculator that handles value of BOOL, INT, DINT etc. data members and determines their relevancy for interface signature.
    /// </summary>
    internal class ElementaryDataMemberInterfaceSignatureCollector : IDataMemberInterfaceSignatureCollector
    {
        /// <summary>
        /// Calculator for the block's interface signature.
        /// </summary>
        protected readonly IBlockInterfaceSignatureCalculatorInternal m_BlockInterfaceSignatureCalculator;
        /// <summary>
        /// Not null-checked; MakeDescription will throw on the first member with a value if this is
        /// null.
        /// </summary>
        private readonly IInterfaceMemberDescriptionBuild m_DescriptionVisualization;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculator">Calculator for calculating a full block interface signature.</param>
        /// <param name="descriptionVisualization">Builder for the descriptions of the collected values.</param>
        public ElementaryDataMemberInterfaceSignatureCollector(
            IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IInterfaceMemberDescriptionBuild descriptionVisualization)
        {
            if (blockInterfaceSignatureCalculator == null)
            {
                throw new ArgumentNullException(nameof(blockInterfaceSignatureCalculator));
            }

            this.m_BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
            m_DescriptionVisualization = descriptionVisualization;
        }

        /// <inheritdoc />
        public virtual bool IsOfCombinedType => false;
        
        /// <inheritdoc/>
        public virtual void CollectForInterfaceSignature(IFDataMember fDataMember, ICompileInterfaceMember compileInterfaceMember, uint interfacePos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, ValueDatas blockValues)
        {
            // Stays empty when no explicit value exists, and then nothing is recorded.
            string value = string.Empty;

            // Determine if signature relevant elementary data member's value is to be collected.
            if (!onlyExplicitValues)
            {
                // Part of block interface signature
                value = m_BlockInterfaceSignatureCalculator.GetValue(fDataMember);
                // Every non-empty value is recorded, whether it is explicit or a default.
                AddToBlockValuesIfSet(compileInterfaceMember, value, interfacePos, blockValues);
            }
            else
            {
                // Part of UPD
                if (m_BlockInterfaceSignatureCalculator.TryGetExplicitValue(fDataMember, out value))
                {
                    // In the explicit-only mode, a member counts only if it has an explicit value
                    // that is not empty.
                    AddToBlockValuesIfSet(compileInterfaceMember, value, interfacePos, blockValues);
                }
            }
        }

        /// <summary>
        /// The section, position, type and value are recorded in that order; this element order is
        /// part of the collected data.
        /// </summary>
        private void AddToBlockValuesIfSet
            (ICompileInterfaceMember member, string value, uint interfacePos, ValueDatas blockValues)
        {
            // Empty or null values are skipped entirely, so such members leave no trace in
            // blockValues.
            if (!string.IsNullOrEmpty(value))
            {
                // The type is read only after the empty check, so it is never fetched for skipped
                // members.
                string type = m_BlockInterfaceSignatureCalculator.GetTypeName(member);

                // Get an updated position from the calculator if it has one.
                int newPositionIfSet = m_BlockInterfaceSignatureCalculator.GetPosition();

                // A negative result means no override, and the caller's position is kept. For
                // example, -1 keeps interfacePos, while 7 replaces it with 7.
                if (newPositionIfSet >= 0)
                {
                    // This cast is safe because the value is known to be non-negative here.
                    interfacePos = (uint)newPositionIfSet;
                }

                // Transfer the values to the calculated block values list if it was separate
                IValueData valueData = ValueData.Create(ValueDataType.Primitive);

                // Add the member's section
                AddSingleValue(member.Section.ToString(), valueData, 
                    MakeDescription(InterfaceMemberValueType.CrcRelevantName, member.Name));

                // Add the interface position
                AddSingleValue(interfacePos, valueData, 
                    MakeDescription(InterfaceMemberValueType.MemberPosition, member.Name));

                // Add the type
                AddSingleValue(type, valueData, 
                    MakeDescription(InterfaceMemberValueType.TypeInformation, member.Name));

                // Add the value
                AddSingleValue(value, valueData, 
                    MakeDescription(InterfaceMemberValueType.InitialValue, member.Name));

                // Make all member information to be part of the whole interface information
                blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.FullInterfaceMember, member.Name));
            }
        }

        /// <summary>
        /// Adds a value to value data object
        /// </summary>
        /// <param name="elem">element which value will be added</param>
        /// <param name="valueData">value data, to which element will be added</param>
        /// <param name="descriptionInfo">human readable information about that element, used for debugging</param>
        protected void AddSingleValue(object elem, IValueData valueData, IMemberDescriptionInfo descriptionInfo)
        {
            valueData.AddDataElement(ValueDataElement.Create(elem, descriptionInfo));
        }

        /// <summary>
        /// Creates a member description info based on given parameters
        /// </summary>
        /// <param name="memberValueType">Value type that needs description</param>
        /// <param name="partEntity">entity that actually contains the value that needs description</param>
        /// <returns>created entity or null if some parameter was wrong</returns>
        protected IMemberDescriptionInfo MakeDescription(InterfaceMemberValueType memberValueType, string partEntity)
        {
            return m_DescriptionVisualization.CreateInterfaceMemberPartInfo(memberValueType, partEntity);
        }
    }
}
