/*
 * Builds the signature entry for a UDT-typed interface member. The UDT's own signature comes
 * first, then the child members whose values count; the result is wrapped with the member's
 * section and position and appended to the block's values. Children are visited depth-first,
 * descendants before their parent, and each must pass the relevancy checker before its value is
 * read through the data member resolver. With onlyExplicitValues false a child counts only if it
 * differs from the value declared in the UDT; with it true, only if it carries an explicit value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Helpers;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Class for collecting relevant interface members
    /// </summary>
    internal class UdtDataMemberInterfaceSignatureCollector : CombinedTypeDataMemberInterfaceSignatureCollector
    {
        /// <summary>
        /// Source of the start-value UDT calculator that produces the leading UDT signature.
        /// </summary>
        private readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;
        /// <summary>
        /// Maps each child compile interface member to the data member whose value is compared or
        /// read.
        /// </summary>
        private readonly IDataMemberResolver m_DataMemberResolver;

        /// <summary>
        /// Constructs a new instance
        /// </summary>
        public UdtDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator,
            IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberResolver dataMemberResolver,
            IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
            : base(blockInterfaceSignatureCalculator, interfaceMemberDescriptionBuild)
        {
            if (blockInterfaceSignatureCalculatorFactory == null)
            {
                throw new ArgumentNullException("blockInterfaceSignatureCalculatorFactory");
            }

            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException("dataMemberResolver");
            }

            m_BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory;
            m_DataMemberResolver = dataMemberResolver;
        }

        /// <summary>
        /// Collect signature solely for the "Udt" compile interface member
        /// Enhances the core functionality in calling the functionality of the base class,
        /// determining the values of the UDT and transfers them to the correct position
        /// </summary>
        /// <inheritdoc />
        public override void CollectForInterfaceSignature(IFDataMember fDataMember, ICompileInterfaceMember compileInterfaceMember,
            uint interfacePos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, ValueDatas blockValues)
        {
            // Collects this member's content. Its first entry is the UDT signature added next, so
            // that signature always precedes any child values.
            ValueDatas allValues = new ValueDatas();

            AddUdtInterfaceSignature(compileInterfaceMember, allValues);

            foreach (ICompileInterfaceMember iCompileInterfaceMember in GetOrderedChildren(compileInterfaceMember))
            {
                string dataMemberName = m_BlockInterfaceSignatureCalculator.GetRelevancyCheckMemberName(iCompileInterfaceMember);

                // A child that fails either check contributes nothing, not even a placeholder, so
                // it does not shift the positions of later children's values.
                if (!interfaceMemberRelevancyChecker.IsCalculationRelevant(dataMemberName))
                {
                    continue;
                }

                if (!interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(dataMemberName))
                {
                    continue;
                }

                IFDataMember dataMember = m_DataMemberResolver.ResolveDataMember(iCompileInterfaceMember);

                if (!onlyExplicitValues)
                {
                    // The variable of the same name in the UDT's type interface is the reference
                    // value, and a child whose instance value equals it is skipped. For example, a
                    // child left at its UDT value adds nothing; a changed child is added with the
                    // string that AreDataMemberValuesEqual outputs.
                    IFDataMember udtValue = compileInterfaceMember.Udt.TypeInterface.GetVariableByName(iCompileInterfaceMember.Name);

                    if (m_BlockInterfaceSignatureCalculator.AreDataMemberValuesEqual(dataMember, udtValue, out string dataMemberValueOut))
                    {
                        continue;
                    }

                    AddSubMemberIfSet(iCompileInterfaceMember, dataMemberValueOut, allValues);
                }
                else
                {
                    // No comparison with the UDT is made here. Only a child for which
                    // TryGetExplicitValue succeeds is added, with that value.
                    if (!m_BlockInterfaceSignatureCalculator.TryGetExplicitValue(dataMember, out string dataMemberValue))
                    {
                        continue;
                    }

                    AddSubMemberIfSet(iCompileInterfaceMember, dataMemberValue, allValues);
                }
            }

            // The element order is fixed and enters the CRC in that order: section name, interface
            // position, then allValues. allValues is a ValueDatas, and ValueDataCalculator hashes
            // an element holding one under its own CRC before feeding the result into the outer
            // CRC.
            IValueData udtValues = ValueData.Create(ValueDataType.Udt);
            AddSingleValue(compileInterfaceMember.Section.ToString(), udtValues, MakeDescription(InterfaceMemberValueType.IdentifierOwnSection, compileInterfaceMember.Name));
            AddSingleValue(interfacePos, udtValues, MakeDescription(InterfaceMemberValueType.IdentifierIndex, compileInterfaceMember.Name));
            AddSingleValue(allValues, udtValues, MakeDescription(InterfaceMemberValueType.DataMemberStartDataComponents, compileInterfaceMember.Name));

            blockValues.Add(udtValues, MakeDescription(InterfaceMemberValueType.DataMember, compileInterfaceMember.Name));
        }

        /// <summary>
        /// Ensures the invariant order of child DataMembers in a UDT.
        /// </summary>
        private IEnumerable<ICompileInterfaceMember> GetOrderedChildren(ICompileInterfaceMember compileInterfaceMember)
        {
            // Flattens the subtree below the given member; the member itself is never yielded,
            // only its descendants. Example: children A (with A1 and A2) and B give A1, A2, A, B.
            return compileInterfaceMember.Children.SelectMany(GetChildrenFirst);
        }

        /// <summary>
        /// Post-order walk: all descendants of a member, recursively, come before the member
        /// itself.
        /// </summary>
        private IEnumerable<ICompileInterfaceMember> GetChildrenFirst(ICompileInterfaceMember compileInterfaceMember)
        {
            foreach (ICompileInterfaceMember iCompileInterfaceMember in compileInterfaceMember.Children)
            {
                foreach (ICompileInterfaceMember childrenFirst in GetChildrenFirst(iCompileInterfaceMember))
                {
                    yield return childrenFirst;
                }
            }

            // Local (temporary) members and XML-typed members are left out, but their descendants are still
            // yielded.
            if (!(compileInterfaceMember.AreYouNotA(DataMemberContext.TemporaryVariable) &&
                    compileInterfaceMember.TypeData.OperandType != TypeClass.XML))
            {
                yield break;
            }

            yield return compileInterfaceMember;
        }

        private void AddUdtInterfaceSignature(ICompileInterfaceMember compileInterfaceMember, ValueDatas blockValues)
        {
            // Fetched from the factory on each call, so every UDT member gets a fresh start-value
            // calculator bound to the current block calculator.
            IUdtInterfaceSignatureCalculator udtCalculator = m_BlockInterfaceSignatureCalculatorFactory
                .GetUdtInterfaceStartValueSignatureCalculator(m_BlockInterfaceSignatureCalculator);

            IValueData udtValueData = ValueData.Create(ValueDataType.Udt);

            if (compileInterfaceMember.IsUdt)
            {
                ValueDatas innerUdtValues = new ValueDatas();

                // The inner UDT signature is computed with an order-invariant CRC into its own
                // collection, which is then added to udtValueData.
                udtCalculator.CalculateUdtInterfaceSignature(m_BlockInterfaceSignatureCalculator.FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant),
                    compileInterfaceMember.Udt, innerUdtValues);

                AddSingleValue(innerUdtValues, udtValueData, MakeDescription(InterfaceMemberValueType.DataMember, compileInterfaceMember.Name));
            }
            else
            {
                // too many negative side effects if interface signatures are different for "the same"
                // udt globaldbs, so for the ungenerated udt, just pull out completely random signatures
                // since we need to know upfront
                Random random = new Random();
                // random.Next(0, Int32.MaxValue) yields 0 to 2147483646, so the conversion to uint
                // cannot overflow. The value is drawn anew on every call.
                IFSignatureValue udtValue = m_BlockInterfaceSignatureCalculator.FSignatureFactory.CreateFSignatureValue(System.Convert.ToUInt32(random.Next(0, Int32.MaxValue)));

                AddSingleValue(udtValue.GetValue<ulong>(), udtValueData, MakeDescription(InterfaceMemberValueType.DataMember, compileInterfaceMember.Name));
            }

            // Appended to the collection passed in. In CollectForInterfaceSignature that
            // collection is allValues, and this entry lands before any child value.
            blockValues.Add(udtValueData, MakeDescription(InterfaceMemberValueType.DataMember, compileInterfaceMember.Name));
        }
    }
}
