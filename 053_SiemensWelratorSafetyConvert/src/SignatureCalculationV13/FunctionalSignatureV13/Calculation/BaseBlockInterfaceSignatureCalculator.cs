/*
 * Gathers the values that feed a block's interface signature and hands them to a CRC calculator
 * chosen by signature type group. The two protected CheckForData... entry points collect a block's
 * values once and store them under the block name. Later calls reuse the stored ValueDatas before
 * passing them to Calculate, and GetValueElements exposes the same stored entry. Collection walks
 * the compile interface and the block interface side by side in a fixed section order. It asks an
 * IInterfaceMemberRelevancyChecker which members count and hands each member to a collector from
 * the factory, passing this calculator back in. Derived classes supply the block in m_PlainBlock
 * and the abstract formatting and signature members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal abstract partial class BaseBlockInterfaceSignatureCalculator : IBlockInterfaceSignatureCalculatorInternal, IBlockInterfaceSignatureCalculator, IPartValueElementsContainer
    {
        /// <summary>
        /// Used only through MakeDescription to label collected elements; the constructor stores it
        /// without a null check.
        /// </summary>
        private readonly IInterfaceMemberDescriptionBuild m_InterfaceMemberDescriptionBuild;
        public IFSignatureFactory FSignatureFactory { get; private set; }
        protected IDataMemberConverter DataMemberConverter { get; private set; }
        protected IBlockInterfaceSignatureCalculatorFactory BlockInterfaceSignatureCalculatorFactory { get; private set; }
        private IDataMemberResolver DataMemberResolver { get; set; }
        
        /// <summary>
        /// Resolved through the factory on every read rather than stored, so each member collection
        /// uses whatever collector factory the calculator factory returns at that moment.
        /// </summary>
        public ICompileInterfaceMemberInterfaceSignatureCollectorFactory CompileInterfaceMemberInterfaceSignatureCollectorFactory {
            get
            {
                return BlockInterfaceSignatureCalculatorFactory.GetDataMemberInterfaceSignatureCalculatorFactory();
            }
        }

        /// <summary>
        /// Block whose interface the collect methods read; it is not assigned here, so it must
        /// refer to the block before either CheckForData... method runs for a name that is not yet
        /// stored.
        /// </summary>
        protected IFBlock m_PlainBlock;
        /// <summary>
        /// Fixed walk order for every section pairing and for the multi-instance split; the
        /// positions handed to collectors follow it, so reordering changes both the order and the
        /// positions of the collected values.
        /// </summary>
        private readonly Section[] m_SectionOrder = new Section[]
        {
            Section.Input,
            Section.Output,
            Section.InOut,
            Section.Temp,
            Section.Static,
            Section.Return,
        };

        /// <summary>
        /// Keyed only by block name: the first CheckForData... call for a name fills the entry, and
        /// later calls for that name reuse it whatever checker or collection mode they pass.
        /// </summary>
        private readonly IDictionary<string, ValueDatas> m_BlockInterfaceValues;


        protected BaseBlockInterfaceSignatureCalculator(
            IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberConverter dataMemberConverter,
            IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver,
            IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
        {
            if (blockInterfaceSignatureCalculatorFactory == null)
            {
                throw new ArgumentNullException("blockInterfaceSignatureCalculatorFactory");
            }
            if (dataMemberConverter == null)
            {
                throw new ArgumentNullException("dataMemberConverter");
            }
            if (signatureFactory == null)
            {
                throw new ArgumentNullException("signatureFactory");
            }
            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException("dataMemberResolver");
            }

            BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory;
            DataMemberConverter = dataMemberConverter;
            FSignatureFactory = signatureFactory;
            DataMemberResolver = dataMemberResolver;

            m_BlockInterfaceValues = new Dictionary<string, ValueDatas>();
            m_InterfaceMemberDescriptionBuild = interfaceMemberDescriptionBuild;
        }

        /// <summary>
        /// Returns the stored values for the block's name as a one-element sequence, or an empty
        /// sequence if no CheckForData... call has stored them yet; it never collects on its own.
        /// </summary>
        public IEnumerable<IVisualizationFormatterConsumer> GetValueElements(IFBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            ValueDatas blockValues;
            if (TryGetBlockInterfaceValues(block.Name, out blockValues))
            {
                return new IVisualizationFormatterConsumer[] { blockValues };
            }
            return Enumerable.Empty<IVisualizationFormatterConsumer>();
        }

        /// <summary>
        /// The single name used for every relevancy-checker query in this class, including the
        /// lookup of child checkers.
        /// </summary>
        public string GetRelevancyCheckMemberName(ICompileInterfaceMember compileInterfaceMember)
        {
            return compileInterfaceMember.Name;
        }

        /// <summary>
        /// Collects a multi-instance member's children section by section into blockValues, which
        /// comes from the caller and not from the cache. With onlyExplicitValues the position
        /// restarts at 0 in each section and advances only for calculation-relevant members.
        /// Otherwise it advances for every child, relevant or not, through CollectIfAssigned.
        /// </summary>
        void IBlockInterfaceSignatureCalculatorInternal.CalculateForMultiInstance(IFDataMember fDataMember,
            ICompileInterfaceMember miCompileInterfaceMember, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues, ValueDatas blockValues)
        {
            // Every section in the order gets a list, possibly empty, so the indexing below never
            // misses; children of any other section are dropped.
            var miChildrenDictionary = CreateChildSectionDictionaryFor(m_SectionOrder, miCompileInterfaceMember.Children);
            foreach (Section section in m_SectionOrder)
            {
                uint startPosition = 0;
                if (onlyExplicitValues)
                {
                    CollectForSection(fDataMember, miChildrenDictionary[section], ref startPosition, interfaceMemberRelevancyChecker, blockValues);
                }
                else
                {
                    foreach (ICompileInterfaceMember child in miChildrenDictionary[section])
                    {
                        IFDataMember childFDataMember = fDataMember.GetChildByName(child.Name);
                        CollectIfAssigned(childFDataMember, child, startPosition++, interfaceMemberRelevancyChecker, blockValues);
                    }
                }
            }
            blockValues.RotateCrc = true;
        }

        private IMemberDescriptionInfo MakeDescription(InterfaceMemberValueType memberValueType, string partEntity)
        {
            return m_InterfaceMemberDescriptionBuild.CreateInterfaceMemberPartInfo(memberValueType, partEntity);
        }
        /// <summary>
        /// Dictionary.Add throws on a duplicate name; both callers add only after
        /// TryGetBlockInterfaceValues has found no entry.
        /// </summary>
        private void AddBlockInterfaceValues(string blockName, ValueDatas values)
        {
            m_BlockInterfaceValues.Add(blockName, values);
        }

        private bool TryGetBlockInterfaceValues(string blockName, out ValueDatas values)
        {
            values = null;
            if (m_BlockInterfaceValues.ContainsKey(blockName))
            {
                values = m_BlockInterfaceValues[blockName];
                return true;
            }
            return false;
        }

        /// <summary>
        /// On the first call for blockName this collects every relevant member of m_PlainBlock
        /// across all sections and stores the result. It then feeds the stored values into
        /// crcCalculator; a second call with the same name skips collection entirely.
        /// </summary>
        protected void CheckForDataAndCalculateForIdb(string blockName, ref IFSignatureCrc crcCalculator,
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, FSignatureTypeGroup fSignatureTypeGroup)
        {
            ValueDatas blockValues;
            if (!TryGetBlockInterfaceValues(blockName, out blockValues))
            {
                blockValues = CollectForIdb(interfaceMemberRelevancyChecker);
                AddBlockInterfaceValues(blockName, blockValues);
            }
            Calculate(blockValues, fSignatureTypeGroup, ref crcCalculator);
        }

        /// <summary>
        /// Same cache-then-calculate sequence, but a missing entry is filled by
        /// CollectAssignedOnly, which branches on whether m_PlainBlock is a UDT-based data block.
        /// </summary>
        protected void CheckForDataAndCalculateAssignedOnly(string blockName, ref IFSignatureCrc crcCalculator, 
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, FSignatureTypeGroup fSignatureTypeGroup)
        {
            ValueDatas blockValues;
            if (!TryGetBlockInterfaceValues(blockName, out blockValues))
            {
                blockValues = CollectAssignedOnly(interfaceMemberRelevancyChecker);
                AddBlockInterfaceValues(blockName, blockValues);
            }
            Calculate(blockValues, fSignatureTypeGroup, ref crcCalculator);
        }

        /// <summary>
        /// The value data calculator is fetched per call from the type group, so the same stored
        /// ValueDatas can go through different calculators. crcCalculator is passed by ref, so the
        /// calculator may replace the instance the caller holds.
        /// </summary>
        private void Calculate(ValueDatas valueDatas, FSignatureTypeGroup fSignatureTypeGroup, ref IFSignatureCrc crcCalculator)
        {
            IValueDataCalculator valueDataCalculator = BlockInterfaceSignatureCalculatorFactory.GetValueDataCalculator(fSignatureTypeGroup);
            valueDataCalculator.Calculate( FSignatureFactory, valueDatas, ref crcCalculator);
        }

        public abstract string GetTypeName(IInterfaceMember interfaceMember);
        public abstract string GetValue(IFDataMember fDataMember);

        public abstract int GetPosition();

        public abstract bool AreDataMemberValuesEqual(IFDataMember leftFDataMember, IFDataMember rightFDataMember, out string leftValue);

        public abstract bool TryGetExplicitValue(IFDataMember fDataMember, out string explictitValue);

        public abstract IFSignatureValue CalculateInterfaceSignature(IFSignatureCrc crcCalculator, IFBlock block, FSignatureTypeGroup fSignatureTypeGroup);

        /// <summary>
        /// A UDT-based block takes the UDT path; any other block is walked section by section as a
        /// user DB.
        /// </summary>
        private ValueDatas CollectAssignedOnly(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker)
        {
            ValueDatas blockValues = new ValueDatas();
            if (m_PlainBlock is IFUdtFDataBlock)
            {
                CollectAssignedOnlyBasedOnUdt(interfaceMemberRelevancyChecker, blockValues);
            }
            else
            {
                CollectAssignedOnlyBasedOnUserDb(interfaceMemberRelevancyChecker, blockValues);
            }
            return blockValues;
        }
        
        private ValueDatas CollectForIdb(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker)
        {
            ValueDatas blockValues = new ValueDatas();
            CollectSections(m_PlainBlock, interfaceMemberRelevancyChecker, blockValues);
            return blockValues;
        }

        /// <summary>
        /// The position restarts at 0 in each section and advances for every child, relevant or
        /// not, so a skipped member still uses up its slot. With children A, B, C where A is a
        /// diagnosis member, B gets 1 and C gets 2.
        /// </summary>
        private void CollectAssignedOnlyBasedOnUserDb(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            foreach (Tuple<IContainedMembersBase<ICompileInterfaceMember>, IInterfaceSection> sections in GetInterfaceSections(m_PlainBlock))
            {
                uint startPosition = 0;
                foreach (ICompileInterfaceMember child in sections.Item1.Children)
                {
                    // Looked up by name in the block interface section paired with the current
                    // compile interface section.
                    IFDataMember childFDataMember = sections.Item2.GetChildByName(child.Name);
                    CollectIfAssigned(childFDataMember, child, startPosition++, interfaceMemberRelevancyChecker, blockValues);                   
                }
            }
        }

        /// <summary>
        /// Records the UDT's own interface values as one nested element. It then adds a name, type
        /// and value triple for each relevant static member whose start value differs from the UDT
        /// member's value.
        /// </summary>
        private void CollectAssignedOnlyBasedOnUdt(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            IUdtInterfaceSignatureCalculator udtInterfaceCalculator = BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceStartValueSignatureCalculator(this);
            IUdt udt = ((IFUdtFDataBlock)m_PlainBlock).FUdt;
            ValueDatas udtValues = new ValueDatas();
            // The order-invariant CRC created here is not kept by this method; only the values
            // written into udtValues are used afterwards.
            udtInterfaceCalculator.CalculateUdtInterfaceSignature(FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant), udt, udtValues);

            IValueData udtValueData = ValueData.Create(ValueDataType.Primitive);
            // The whole UDT value set becomes a single element labelled with the UDT name, added
            // to the block ahead of any static member.
            udtValueData.AddDataElement(ValueDataElement.Create(udtValues, MakeDescription(InterfaceMemberValueType.Value, udt.Name)));
            blockValues.Add(udtValueData, MakeDescription(InterfaceMemberValueType.Block, m_PlainBlock.BlockName));

            
            foreach (ICompileInterfaceMember child in m_PlainBlock.CompileInterface.GetSection(Section.Static).Children)
            {
                string childMemberName = GetRelevancyCheckMemberName(child);
                if (interfaceMemberRelevancyChecker.IsCalculationRelevant(childMemberName))
                {
                    if (interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(childMemberName))
                    {
                        IFDataMember udtFDataMember = udt.TypeInterface.GetVariableByName(child.Name);
                        string startValue = DataMemberResolver.ResolveDataMember(child).Value;
                        // An empty or null start value, or one equal to the UDT member's value,
                        // adds nothing. With a UDT value of 0, a resolved start value of 5 adds a
                        // triple and a start value of 0 adds none.
                        if (!string.IsNullOrEmpty(startValue) && (startValue != udtFDataMember.Value))
                        {
                            IFDataMember fDataMember = m_PlainBlock.BlockInterface.GetVariableByName(child.Name);
                            // The recorded value comes from GetValue on the block's own member,
                            // not from the resolved start value used in the comparison.
                            string fDataMemberValue = GetValue(fDataMember);
                            string childTypeName = GetTypeName(child);

                            IValueData valueData = ValueData.Create(ValueDataType.Primitive);
                            valueData.AddDataElement(ValueDataElement.Create(child.Name, MakeDescription(InterfaceMemberValueType.CoName, child.Name)));
                            valueData.AddDataElement(ValueDataElement.Create(childTypeName, MakeDescription(InterfaceMemberValueType.CoType, child.Name)));
                            valueData.AddDataElement(ValueDataElement.Create(fDataMemberValue, MakeDescription(InterfaceMemberValueType.CoValue, child.Name)));

                            blockValues.Add(valueData, MakeDescription(InterfaceMemberValueType.Block, m_PlainBlock.BlockName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The position is shared across all sections, so numbering continues from Input through
        /// Return instead of restarting: with two relevant inputs, the first relevant output gets
        /// 2.
        /// </summary>
        private void CollectSections(IFBlock block, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            uint startPosition = 0;
            foreach (Tuple<IContainedMembersBase<ICompileInterfaceMember>, IInterfaceSection> sections in GetInterfaceSections(block))
            {
                CollectForSection(sections.Item2, sections.Item1.Children, ref startPosition, interfaceMemberRelevancyChecker, blockValues);
            }
        }

        /// <summary>
        /// Advances startPos for each calculation-relevant member, even one that cannot have a
        /// user-defined value and so is not collected; diagnosis members take no position. For
        /// members X (diagnosis), Y (relevant, not user-definable) and Z, only Z is collected, at
        /// the incoming startPos plus 1.
        /// </summary>
        private void CollectForSection(IContainedMembersBase<IFDataMember> parentsDataMembers, IEnumerable<ICompileInterfaceMember> idbInterfaceMember,
            ref uint startPos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            foreach(ICompileInterfaceMember member in idbInterfaceMember)
            {
                string checkName = GetRelevancyCheckMemberName(member);
                if (interfaceMemberRelevancyChecker.IsCalculationRelevant(checkName))
                {
                    if (interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(checkName))
                    {
                        IFDataMember fDataMember = parentsDataMembers.GetChildByName(member.Name);
                        CheckSingleIdbMember(fDataMember, member, ref startPos, interfaceMemberRelevancyChecker, blockValues);
                    }
                    startPos++;
                }
            }
        }

        /// <summary>
        /// Only a combined-type collector gets a child checker for the member; for other types it
        /// receives null. This path passes true as the collector's flag, where CollectIfAssigned
        /// passes false.
        /// </summary>
        private void CheckSingleIdbMember(IFDataMember fDataMember, ICompileInterfaceMember member, ref uint startPos,
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            IDataMemberInterfaceSignatureCollector dataMemberInterfaceSignatureCollector = CompileInterfaceMemberInterfaceSignatureCollectorFactory.GetCompileInterfaceMemberInterfaceSignatureCalculator(this, member);
            IInterfaceMemberRelevancyChecker childInterfaceMemberRelevancyChecker = null;
            if (dataMemberInterfaceSignatureCollector.IsOfCombinedType)
            {
                childInterfaceMemberRelevancyChecker = interfaceMemberRelevancyChecker.GetInterfaceMemberRelevancyCheckerForChild(GetRelevancyCheckMemberName(member));
            }
            dataMemberInterfaceSignatureCollector.CollectForInterfaceSignature(fDataMember, member, startPos, childInterfaceMemberRelevancyChecker, true, blockValues);
        }

        /// <summary>
        /// The member is collected only if it is both calculation-relevant and able to hold a
        /// user-defined value; callers advance interfacePos either way.
        /// </summary>
        private void CollectIfAssigned(IFDataMember fDataMember, ICompileInterfaceMember member, uint interfacePos, 
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            string relevancyMemberName = GetRelevancyCheckMemberName(member);
            if (interfaceMemberRelevancyChecker.IsCalculationRelevant(relevancyMemberName) &&
                interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(relevancyMemberName))
            {
                IDataMemberInterfaceSignatureCollector dataMemberInterfaceSignatureCollector = CompileInterfaceMemberInterfaceSignatureCollectorFactory.GetCompileInterfaceMemberInterfaceSignatureCalculator(this, member);
                IInterfaceMemberRelevancyChecker childInterfaceMemberRelevancyChecker = null;
                if (dataMemberInterfaceSignatureCollector.IsOfCombinedType)
                {
                    childInterfaceMemberRelevancyChecker = interfaceMemberRelevancyChecker.GetInterfaceMemberRelevancyCheckerForChild(GetRelevancyCheckMemberName(member));
                }
                dataMemberInterfaceSignatureCollector.CollectForInterfaceSignature(fDataMember, member, interfacePos, childInterfaceMemberRelevancyChecker, false, blockValues);
            }
        }

        private IDictionary<Section, IList<ICompileInterfaceMember>> CreateChildSectionDictionaryFor(Section[] sectionOrder,
            IEnumerable<ICompileInterfaceMember> children)
        {
            IDictionary<Section, IList<ICompileInterfaceMember>> miChildrenDictionary =
                new Dictionary<Section, IList<ICompileInterfaceMember>>(sectionOrder.Length);
            foreach (Section section in sectionOrder)
            {
                IList<ICompileInterfaceMember> sectionChildren = new List<ICompileInterfaceMember>();
                miChildrenDictionary.Add(section, sectionChildren);
            }
            // Members keep their input order within each section's list.
            foreach (ICompileInterfaceMember child in children)
            {
                IList<ICompileInterfaceMember> memberList;
                if (miChildrenDictionary.TryGetValue(child.Section, out memberList))
                {
                    memberList.Add(child);
                }
            }
            return miChildrenDictionary;
        }

        /// <summary>
        /// Pairs the compile interface section with the block interface section for each section
        /// in m_SectionOrder.
        /// </summary>
        private IEnumerable<Tuple<IContainedMembersBase<ICompileInterfaceMember>, IInterfaceSection>> GetInterfaceSections(IFBlock block)
        {
            // Throws InvalidCastException if the block does not implement IOfflineBlockBase.
            var compileInterface = ((IOfflineBlockBase)block).CompileInterface;
            var blockInterface = block.BlockInterface;
            // Select is deferred, so GetSection and GetInterfaceSection run again each time the
            // result is enumerated.
            return m_SectionOrder.Select(t => new Tuple<IContainedMembersBase<ICompileInterfaceMember>, IInterfaceSection>(compileInterface.GetSection(t),
                blockInterface.GetInterfaceSection(t)));
        }
    }
}
