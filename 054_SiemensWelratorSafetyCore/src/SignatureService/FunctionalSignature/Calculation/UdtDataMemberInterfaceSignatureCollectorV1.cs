/*
 * Builds the interface-signature record for a member of user-defined (UDT) type: a UDT record
 * holding the member's section, its interface position and a nested ValueDatas. The nested list
 * first receives the UDT's own interface signature. It then receives records for those UDT members
 * whose values must count, found by a breadth-first walk over the compile interface member's
 * children. Nested UDT members get their own nested records through HandleUdtAsMember, which
 * re-enters the walk with the matching part of the type interface. Members with children are
 * expanded in the queue, and leaf members pass relevancy checks before their value is compared or
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class UdtDataMemberInterfaceSignatureCollectorV1 : CombinedTypeDataMemberInterfaceSignatureCollector
    {
        /// <summary>
        /// Supplies the start-value calculator that IntegrateUdtInterfaceDefinition uses for the
        /// UDT's own interface definition.
        /// </summary>
        protected readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;
        private readonly IDataMemberResolver m_DataMemberResolver;

        public UdtDataMemberInterfaceSignatureCollectorV1(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberResolver dataMemberResolver, IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
            : base(blockInterfaceSignatureCalculator, interfaceMemberDescriptionBuild)
        {
            m_BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory ?? throw new ArgumentNullException("blockInterfaceSignatureCalculatorFactory");
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException("dataMemberResolver");
        }

        /// <summary>
        /// Unlike the primitive collector, this writes the section as its ToString text and uses
        /// interfacePos as passed, with no position override from the calculation data.
        /// </summary>
        public override void CollectForInterfaceSignature(IBisCalculationData bisCalculationData, uint interfacePos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, ValueDatas blockValues)
        {
            var subValueDatas = new ValueDatas();

            // The UDT's interface signature is added first, so it comes before any member records
            // in subValueDatas.
            AddUdtInterfaceSignature(bisCalculationData.CompileInterfaceMember, subValueDatas);
            // The walk's bool result is not used here, so the UDT record is added even when no
            // member value was collected.
            CollectUdtMembersForInterfaceSignatureIfNeccessary(bisCalculationData, bisCalculationData.DataMember.Udt.TypeInterface, interfaceMemberRelevancyChecker, onlyExplicitValues, subValueDatas);

            IValueData valueData = ValueData.Create(ValueDataType.Udt);

            AddSingleValue(bisCalculationData.CompileInterfaceMember.Section.ToString(), valueData, MakeDescription(InterfaceMemberValueType.Section, bisCalculationData.CompileInterfaceMember.Name));
            AddSingleValue(interfacePos, valueData, MakeDescription(InterfaceMemberValueType.InterfacePosition, bisCalculationData.CompileInterfaceMember.Name));
            AddSingleValue(subValueDatas, valueData, MakeDescription(InterfaceMemberValueType.MemberDescriptionElements, bisCalculationData.CompileInterfaceMember.Name));

            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.BlockInterfaceUdtMemberElement, bisCalculationData.CompileInterfaceMember.Name));
        }

        protected bool CollectUdtMembersForInterfaceSignatureIfNeccessary(IBisCalculationData bisCalculationData, IContainedMembers udtTypeInterfaceMemberOfParentUdt, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, IValueDatas subValueDatas)
        {
            bool result = false;
            // The queue starts with one calculation data per direct child, each created by
            // CreateForChild with its resolved data member. Processing is then breadth-first, in
            // child order.
            Queue<IBisCalculationData> lookupQueue = new Queue<IBisCalculationData>(from t in bisCalculationData.CompileInterfaceMember.Children
                                                                                    select bisCalculationData.CreateForChild(m_DataMemberResolver.ResolveDataMember(t), t));
            while (lookupQueue.Count != 0)
            {
                IBisCalculationData currCalculationData = lookupQueue.Dequeue();
                ICompileInterfaceMember compileInterfaceMember = currCalculationData.CompileInterfaceMember;
                // The three branches exclude each other. A UDT member recurses. A member with
                // children whose operand type is not TypeClass 67 has its children queued.
                // Anything else is treated as a leaf.
                if (compileInterfaceMember.AreYouA(DataMemberContext.UDT))
                {
                    result |= HandleUdtAsMember(udtTypeInterfaceMemberOfParentUdt, interfaceMemberRelevancyChecker, onlyExplicitValues, subValueDatas, currCalculationData, compileInterfaceMember);
                }
                else if (compileInterfaceMember.Children.Any() && compileInterfaceMember.TypeData.OperandType != (TypeClass)67)
                {
                    compileInterfaceMember.Children.ForEach((ICompileInterfaceMember t) =>
                    {
                        lookupQueue.Enqueue(currCalculationData.CreateForChild(m_DataMemberResolver.ResolveDataMember(t), t));
                    }
                    );
                }
                else if (compileInterfaceMember.AreYouNotA(DataMemberContext.IO) && NeedToCollectUdtMember(interfaceMemberRelevancyChecker, compileInterfaceMember))
                {
                    IFDataMember dataMember = m_DataMemberResolver.ResolveDataMember(compileInterfaceMember);
                    if (interfaceMemberRelevancyChecker.IsCalculationRelevant(dataMember))
                    {
                        if (onlyExplicitValues)
                        {
                            result |= CollectUdtMemberForInterfaceSignatureOnlyForExplicitValues(currCalculationData, subValueDatas);
                        }
                        else
                        {
                            result |= CollectUdtMemberForInterfaceSignature(udtTypeInterfaceMemberOfParentUdt, currCalculationData, subValueDatas);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a nested UDT record and looks up the same-named member in the parent's type
        /// interface. It then walks the nested member's children against that member. The nested
        /// record is added to subValueDatas only when that walk reports an added value, so a nested
        /// UDT with no collected values leaves no record.
        /// </summary>
        protected virtual bool HandleUdtAsMember(IContainedMembers udtTypeInterfaceMemberOfParentUdt, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, IValueDatas subValueDatas, IBisCalculationData currCalculationData, ICompileInterfaceMember currUdtMember)
        {
            (IValueDatas subValueDatas2, IValueData valueData5) = CreateNestedUdtValueDatas(currUdtMember);
            IContainedMembers childByName = udtTypeInterfaceMemberOfParentUdt.GetChildByName(currUdtMember.Name);
            if (CollectUdtMembersForInterfaceSignatureIfNeccessary(currCalculationData, childByName, interfaceMemberRelevancyChecker, onlyExplicitValues, subValueDatas2))
            {
                subValueDatas.Add(valueData5, MakeDescription(InterfaceMemberValueType.BlockInterfaceUdtMemberElement, currUdtMember.Udt.Name));
            }

            return false;
        }

        /// <summary>
        /// Returns the new, empty nested list together with the record that holds it as its third
        /// element, so the caller can fill that list. The record's elements are the UDT name, the
        /// member name and the nested list, all described under the UDT name.
        /// </summary>
        protected (IValueDatas, IValueData) CreateNestedUdtValueDatas(IInterfaceMember member)
        {
            string udtName = member.Udt.UdtName;
            var subValueDatas = new ValueDatas();
            IValueData valueData = ValueData.Create(ValueDataType.Udt);
            valueData.AddDataElement(ValueDataElement.Create(member.Udt.UdtName, MakeDescription(InterfaceMemberValueType.TypeName, udtName)));
            valueData.AddDataElement(ValueDataElement.Create(member.Name, MakeDescription(InterfaceMemberValueType.BlockInterfaceMemberElement, udtName)));
            valueData.AddDataElement(ValueDataElement.Create(subValueDatas, MakeDescription(InterfaceMemberValueType.MemberDescriptionElements, udtName)));

            return (subValueDatas, valueData);
        }

        /// <summary>
        /// True only when the member is not skippable and can hold a user-defined value; for a
        /// skippable member the second check is never made.
        /// </summary>
        private bool NeedToCollectUdtMember(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ICompileInterfaceMember udtMember)
        {
            if (!interfaceMemberRelevancyChecker.IsSkippable(udtMember))
            {
                return interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(udtMember);
            }

            return false;
        }

        /// <summary>
        /// Compares the member with the same-named member of the type interface. Only when they
        /// differ is the value reported in value handed to AddSubMemberIfSet, so values equal to
        /// the type's own are left out.
        /// </summary>
        private bool CollectUdtMemberForInterfaceSignature(IContainedMembers udtTypeInterfaceMember, IBisCalculationData bisCalculationData, IValueDatas subValueDatas)
        {
            IFDataMember childByName = udtTypeInterfaceMember.GetChildByName(bisCalculationData.CompileInterfaceMember.Name);
            if (!bisCalculationData.AreDataMemberValuesEqual(childByName, out var value))
            {
                return AddSubMemberIfSet(bisCalculationData, value, subValueDatas);
            }

            return false;
        }

        /// <summary>
        /// Ignores the type interface and passes the member on only when it has an explicit value.
        /// </summary>
        private bool CollectUdtMemberForInterfaceSignatureOnlyForExplicitValues(IBisCalculationData bisCalculationData, IValueDatas subValueDatas)
        {
            if (bisCalculationData.TryGetExplicitValue(out var explicitValue))
            {
                return AddSubMemberIfSet(bisCalculationData, explicitValue, subValueDatas);
            }

            return false;
        }

        /// <summary>
        /// Adds one UDT record to blockValues. For a UDT compile member, the record holds a nested
        /// list filled with the UDT's interface definition.
        /// </summary>
        private void AddUdtInterfaceSignature(ICompileInterfaceMember compileInterfaceMember, IValueDatas blockValues)
        {
            IValueData valueData = ValueData.Create(ValueDataType.Udt);
            if (compileInterfaceMember.IsUdt)
            {
                var subValueDatas = new ValueDatas();
                IntegrateUdtInterfaceDefinition(compileInterfaceMember, subValueDatas);
                AddSingleValue(subValueDatas, valueData, MakeDescription(InterfaceMemberValueType.BlockInterfaceUdtMemberElement, compileInterfaceMember.Name));
            }
            else
            {
                Random random = new Random();
                IFSignatureValue fSignatureValue = m_BlockInterfaceSignatureCalculator.FSignatureFactory.CreateFSignatureValue(Convert.ToUInt32(random.Next(0, int.MaxValue)));
                AddSingleValue(fSignatureValue.GetValue<ulong>(), valueData, MakeDescription(InterfaceMemberValueType.BlockInterfaceUdtMemberElement, compileInterfaceMember.Name));
            }

            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.BlockInterfaceUdtMemberElement, compileInterfaceMember.Name));
        }

        /// <summary>
        /// Virtual, so derived collectors can change how the UDT definition fills subValueDatas.
        /// This one gets the start-value calculator for the current block calculator from the
        /// factory, and has it calculate the UDT interface signature using an order-invariant CRC.
        /// </summary>
        protected virtual void IntegrateUdtInterfaceDefinition(ICompileInterfaceMember compileInterfaceMember, ValueDatas subValueDatas)
        {
            m_BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceStartValueSignatureCalculator(m_BlockInterfaceSignatureCalculator).CalculateUdtInterfaceSignature(m_BlockInterfaceSignatureCalculator.FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant), compileInterfaceMember.Udt, subValueDatas);
        }
    }
}
