using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Calculator for CRC value of the definition of an UDT interface. This means the names and the types of an
    /// UDT in order to add those to the CRC value of a block or another UDT.
    /// </summary>
    internal class UdtInterfaceDefinitionSignatureCalculator : IUdtInterfaceSignatureCalculator
    {
        /// <summary>
        /// May be null, since the constructor checks only the block calculator; MakeDescription
        /// then throws on first use.
        /// </summary>
        private readonly IInterfaceMemberDescriptionBuild m_DescriptionBuild;

        #region Properties

        /// <summary>
        /// Calculator for the block's interface CRC.
        /// </summary>
        protected IBlockInterfaceSignatureCalculatorInternal BlockInterfaceSignatureCalculator { get; }

        #endregion

        /// <summary>
        /// Constructor with all mandatory parameters.
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculator">Block calculator.</param>
        /// <param name="descriptionBuild">Builder for the descriptions of the collected values.</param>
        public UdtInterfaceDefinitionSignatureCalculator(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IInterfaceMemberDescriptionBuild descriptionBuild)
        {
            // Only the block calculator is checked here because every CRC step and type name goes
            // through it.
            if (blockInterfaceSignatureCalculator == null)
            {
                throw new ArgumentNullException(nameof(blockInterfaceSignatureCalculator));
            }

            this.BlockInterfaceSignatureCalculator = blockInterfaceSignatureCalculator;
            m_DescriptionBuild = descriptionBuild;
        }

        #region IUdtInterfaceSignatureCalculator Members

        /// <inheritdoc/>
        public IFSignatureValue CalculateUdtInterfaceSignature(IFSignatureCrc crcCalculator, IUdt udt, ValueDatas blockValues)
        {
            // The traversal is post-order, so for a nested struct its leaf members are hashed
            // before the struct member itself. Changing this order changes every signature.
            IEnumerable<ICompileInterfaceMember> udtCompileInterfaceMembers = GetOrderedChildren(udt.UdtCompileInterface);
            foreach (ICompileInterfaceMember udtCompileInterfaceMember in udtCompileInterfaceMembers)
            {
                // The calculator is passed by ref so an override could swap it; this method then
                // returns the value of whichever instance is held afterwards.
                CalculateUdtInterfaceSignatureForMember(udtCompileInterfaceMember, ref crcCalculator, blockValues);
            }

            // With an UDT that has no members, nothing is fed in and the calculator's current
            // value is returned unchanged.
            return crcCalculator.CurrentValue;
        }

        #endregion

        /// <summary>
        /// The member of an UDT is added to the CRC value based on the block's calculator and optionally the block values.
        /// </summary>
        /// <param name="member">Member to add to the CRC value.</param>
        /// <param name="crcCalculator">CRC calculator to add the value to.</param>
        /// <param name="blockValues">Optional block values list to add the value to.</param>
        protected virtual void CalculateUdtInterfaceSignatureForMember(ICompileInterfaceMember member, ref IFSignatureCrc crcCalculator, ValueDatas blockValues)
        {
            // Make sure the complete member object definition gets added to the CRC value
            AddUdtMemberToCrc(member, ref crcCalculator, blockValues);
        }

        /// <summary>
        /// Reads all members in an order that:
        /// If a member has children, then the children are processed before the member.
        /// </summary>
        /// <param name="compileInterfaceMember">Currently processed compile interface member.</param>
        /// <returns>Ordered list of compile interface members.</returns>
        protected virtual IEnumerable<ICompileInterfaceMember> GetChildrenFirst(ICompileInterfaceMember compileInterfaceMember)
        {
            // Recursion depth equals the nesting depth of the UDT; an empty Children list yields
            // just the member itself.
            foreach (ICompileInterfaceMember child in compileInterfaceMember.Children)
            {
                foreach (ICompileInterfaceMember childChild in GetChildrenFirst(child))
                {
                    yield return childChild;
                }
            }

            // The parent comes last, after all of its descendants.
            yield return compileInterfaceMember;
        }

        /// <summary>
        /// The complete member definition of an UDT gets added to the CRC value.
        /// </summary>
        /// <param name="member">Member to get the complete interface definition from.</param>
        /// <param name="crcCalculator">CRC calculator to add the complete interface definition to.</param>
        /// <param name="blockValues">Optional block values list to add the complete interface definition to.</param>
        private void AddUdtMemberToCrc(ICompileInterfaceMember member, ref IFSignatureCrc crcCalculator, ValueDatas blockValues)
        {
            // The type name is fetched once so the CRC input and the recorded diagnostic value are
            // the same string.
            string type = BlockInterfaceSignatureCalculator.GetTypeName(member);

            // Add the name to the CRC value, e.g. "MyName6"
            crcCalculator.CalcFuncSigCRC_NextValue(member.Name);

            // Add the type to the CRC value, e.g "Bool"
            crcCalculator.CalcFuncSigCRC_NextValue(type);


            if (blockValues == null)
            {
                return;
            }

            // Transfer the values to the calculated block values list if it was separate
            IValueData valueData = ValueData.Create(ValueDataType.Primitive);

            // Add the name
            AddSingleValue(member.Name, valueData,
                MakeDescription(InterfaceMemberValueType.CrcRelevantName, member.Name));

            // Add the type
            AddSingleValue(type, valueData, 
                MakeDescription(InterfaceMemberValueType.TypeInformation, member.Name));

            // The name and type values are grouped as one entry per member, so blockValues gets
            // exactly one entry for each hashed member, in CRC order.
            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.FullInterfaceMember, member.Name));
        }

        /// <summary>
        /// Each top-level member is expanded depth-first, and the results are concatenated in the
        /// interface's own child order.
        /// </summary>
        private IEnumerable<ICompileInterfaceMember> GetOrderedChildren(IUdtCompileInterface compileInterface)
        {
            return compileInterface.Children.SelectMany(GetChildrenFirst);
        }

        /// <summary>
        /// Creates a member description info based on given parameters
        /// </summary>
        /// <param name="memberValueType">Value type that needs description</param>
        /// <param name="partEntity">entity that actually contains the value that needs description</param>
        /// <returns>created entity or null if some parameter was wrong</returns>
        protected IMemberDescriptionInfo MakeDescription(InterfaceMemberValueType memberValueType, string partEntity)
        {
            // Throws a NullReferenceException if no description builder was given.
            return m_DescriptionBuild.CreateInterfaceMemberPartInfo(memberValueType, partEntity);
        }

        /// <summary>
        /// Adds a value to value data object
        /// </summary>
        /// <param name="elem">element which value will be added</param>
        /// <param name="valueData">value data, to which element will be added</param>
        /// <param name="descriptionInfo">human readable information about that element, used for debugging</param>
        protected void AddSingleValue(object elem, IValueData valueData, IMemberDescriptionInfo descriptionInfo)
        {
            // The order of the AddSingleValue calls sets the element order inside the value data.
            valueData.AddDataElement(ValueDataElement.Create(elem, descriptionInfo));
        }
    }
}
