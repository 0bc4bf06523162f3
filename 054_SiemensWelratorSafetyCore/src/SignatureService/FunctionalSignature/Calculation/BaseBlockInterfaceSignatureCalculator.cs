/*
 * Computes the interface signature values of a block's interface for the functional signature. It
 * walks the interface sections in the fixed order of m_SectionOrder, pairing each
 * compile-interface member with its data member, and hands each member to a type-specific
 * collector that fills a ValueDatas tree. The filled tree is cached per block name in
 * m_BlockInterfaceValues and then passed to a value-data calculator chosen by the signature type
 * group, which feeds it into the CRC. For a data block built on a UDT, the UDT definition is
 * collected first, followed only by the static members whose values differ from the UDT's
 * defaults. The cached trees are also served back through GetValueElements for visualization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.HelperServices;
using Siemens.Welrator.Lang.Model.BlockInterface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Collection;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService.Differentiation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    ///     This abstract class contains the calculation algorithm
    ///     for all dedicated classes to calculate IFblock specific signature type.
    /// </summary>
    internal abstract class BaseBlockInterfaceSignatureCalculator : IBlockInterfaceSignatureCalculatorInternal, IBlockInterfaceSignatureCalculator,
                                                                    IPartValueElementsContainer
    {
        #region Private fields

        /// <summary>
        /// Builds the member description infos that MakeDescription attaches to every value element
        /// and value data collected here.
        /// </summary>
        private readonly IInterfaceMemberDescriptionBuild m_InterfaceMemberDescriptionBuild;

        #endregion

        #region Consruction

        /// <summary>
        ///     The starting point for all the operations to be performed to calculate, compare of signature
        /// </summary>
        /// <param name="blockInterfaceSignatureCalculatorFactory">
        ///     The factory for all operations provided by this class.
        ///     This is normally the in any case FBlock type specific factory.
        /// </param>
        /// <param name="dataMemberConverter">The converter collecting some converted types of data members</param>
        /// <param name="signatureFactory">facade for FLx</param>
        /// <param name="dataMemberResolver">Service to get FOM DataMembers from CompileInterface instances</param>
        protected BaseBlockInterfaceSignatureCalculator(IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory,
                                                        IDataMemberConverter dataMemberConverter, IFSignatureFactory signatureFactory, IDataMemberResolver dataMemberResolver,
                                                        IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
        {
            // A null factory, converter, signature factory or resolver throws
            // ArgumentNullException, so the object can never exist without them.
            this.BlockInterfaceSignatureCalculatorFactory =
                blockInterfaceSignatureCalculatorFactory
                ?? throw new System.ArgumentNullException(nameof(blockInterfaceSignatureCalculatorFactory));
            this.DataMemberConverter = dataMemberConverter ?? throw new ArgumentNullException(nameof(dataMemberConverter));
            this.FSignatureFactory = signatureFactory ?? throw new ArgumentNullException(nameof(signatureFactory));
            this.DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
            // Starts empty, so the first calculation for each block name always collects its
            // values before the CRC is calculated.
            this.m_BlockInterfaceValues = new Dictionary<string, ValueDatas>();
            m_InterfaceMemberDescriptionBuild = interfaceMemberDescriptionBuild;
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Pairs a data member with its compile-interface member; every top-level member collected
        /// in this class is wrapped through this method before being handed to a collector.
        /// </summary>
        public abstract IBisCalculationData CreateBisCalculationData(IFDataMember fDataMember, ICompileInterfaceMember udtMember);

        /// <summary>
        /// The abstract entry point for a concrete block kind; the protected CheckForData helpers
        /// below let it collect or reuse a block's values and feed them into the CRC.
        /// </summary>
        public abstract IFSignatureValue CalculateInterfaceSignature(IFSignatureCrc crcCalculator, IFBlock block, FSignatureTypeGroup fSignatureTypeGroup);

        #endregion

        #region Public methods      

        /// <inheritdoc />
        public string GetRelevancyCheckMemberName(IBisCalculationData bisCalculationData)
        {
            // The child relevancy checker for a combined member is looked up under this name, so
            // it must match the key the checker uses for that member.
            return bisCalculationData.DataMember.Name;
        }

        /// <summary>
        ///     Collects the values for members which are located within multiInstance DB
        /// </summary>
        void IBlockInterfaceSignatureCalculatorInternal.CalculateForMultiInstance(IBisCalculationData bisCalculationData,
                                                                                  IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, bool onlyExplicitValues,
                                                                                  ValueDatas blockValues)
        {
            // Groups the instance member's children by section; every section in m_SectionOrder
            // gets a list, even an empty one, so the indexing below cannot miss a key.
            var compileInterfaceMembers = CreateChildSectionDictionaryFor(m_SectionOrder, bisCalculationData.CompileInterfaceMember.Children);
            // Positions restart at zero for each section, so a member's position is relative to
            // its own section.
            for (var i = 0; i < m_SectionOrder.Length; i++)
            {
                if (onlyExplicitValues)
                {
                    // The position advances for every non-skippable member, collected or not, so
                    // it keeps the interface order: with A skippable, B unable to hold a user
                    // value and C relevant, B takes 0 without being collected and C is collected
                    // at 1.
                    var startPos = 0u;
                    foreach (var componentMember in compileInterfaceMembers[m_SectionOrder[i]])
                    {
                        if (!interfaceMemberRelevancyChecker.IsSkippable(componentMember))
                        {
                            if (interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(componentMember))
                            {
                                // The data member is looked up by the compile member's name, so
                                // both trees must use the same member names.
                                var dataMember = bisCalculationData.DataMember.GetChildByName(componentMember.Name);
                                if (interfaceMemberRelevancyChecker.IsCalculationRelevant(dataMember))
                                {
                                    CheckSingleIdbMember(bisCalculationData.CreateForChild(dataMember, componentMember), startPos,
                                                         interfaceMemberRelevancyChecker, blockValues);
                                }
                            }

                            startPos += 1;
                        }
                    }
                }
                else
                {
                    var startPos = 0u;
                    foreach (var componentMember in compileInterfaceMembers[m_SectionOrder[i]])
                    {
                        // In this branch the skip check runs on the data member; the remaining
                        // checks are done inside CollectIfAssigned, which may still drop a member
                        // after its position has been consumed.
                        var dataMember = bisCalculationData.DataMember.GetChildByName(componentMember.Name);
                        if (!interfaceMemberRelevancyChecker.IsSkippable(dataMember))
                        {
                            CollectIfAssigned(bisCalculationData.CreateForChild(dataMember, componentMember), startPos++,
                                              interfaceMemberRelevancyChecker, blockValues);
                        }
                    }
                }
            }

            // Set after every section has been collected, in both the explicit and the
            // assigned-only mode.
            blockValues.RotateCrc = true;
        }

        #endregion

        #region Private calculation methods

        private IMemberDescriptionInfo MakeDescription(InterfaceMemberValueType memberValueType, string partEntity)
        {
            return m_InterfaceMemberDescriptionBuild.CreateInterfaceMemberPartInfo(memberValueType, partEntity);
        }

        private void AddBlockInterfaceValues(string blockName, ValueDatas values)
        {
            // Assigning through the indexer replaces any earlier entry for the same block name
            // instead of throwing.
            m_BlockInterfaceValues[blockName] = values;
        }

        private bool TryGetBlockInterfaceValues(string blockName, FSignatureTypeGroup fSignatureTypeGroup, out ValueDatas values)
        {
            values = null;
            // For a system signature the cache is never read, so the values are always collected
            // again and then overwrite the cached entry.
            if ((fSignatureTypeGroup != FSignatureTypeGroup.SystemSignature) && m_BlockInterfaceValues.ContainsKey(blockName))
            {
                values = m_BlockInterfaceValues[blockName];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Collects every relevant member of all sections, explicit or empty, or reuses the cached
        /// values; crcCalculator is passed by ref because the value-data calculator receives it by
        /// ref and may hand back a different instance.
        /// </summary>
        protected void CheckForDataAndCalculateForIdb(string blockName, ref IFSignatureCrc crcCalculator,
                                                      IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, FSignatureTypeGroup fSignatureTypeGroup)
        {
            if (!TryGetBlockInterfaceValues(blockName, fSignatureTypeGroup, out var allValueDatas))
            {
                allValueDatas = CollectForIdb(interfaceMemberRelevancyChecker);
                AddBlockInterfaceValues(blockName, allValueDatas);
            }

            Calculate(allValueDatas, fSignatureTypeGroup, ref crcCalculator);
        }

        /// <summary>
        /// Same flow as CheckForDataAndCalculateForIdb, but a fresh collection keeps only the
        /// members with an assigned value.
        /// </summary>
        protected void CheckForDataAndCalculateAssignedOnly(string blockName, ref IFSignatureCrc crcCalculator,
                                                            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
                                                            FSignatureTypeGroup fSignatureTypeGroup)
        {
            if (!TryGetBlockInterfaceValues(blockName, fSignatureTypeGroup, out var allValueDatas))
            {
                allValueDatas = CollectAssignedOnly(interfaceMemberRelevancyChecker);
                AddBlockInterfaceValues(blockName, allValueDatas);
            }

            Calculate(allValueDatas, fSignatureTypeGroup, ref crcCalculator);
        }

        private void Calculate(ValueDatas valueDatas, FSignatureTypeGroup fSignatureTypeGroup, ref IFSignatureCrc crcCalculator)
        {
            // The value-data calculator is chosen per signature type group, so the same collected
            // values can give different CRCs for different groups.
            var valueDatasCalculator = BlockInterfaceSignatureCalculatorFactory.GetValueDataCalculator(fSignatureTypeGroup);
            valueDatasCalculator.Calculate(FSignatureFactory, valueDatas, ref crcCalculator);
        }

        /// <summary>
        ///     Returns the value of an IDB.
        ///     Collects only the data members which have value assigned.
        /// </summary>
        private ValueDatas CollectAssignedOnly(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker)
        {
            var allValueDatas = new ValueDatas();
            // A data block built on a UDT is compared against the UDT's defaults; any other block
            // is collected section by section.
            if (m_PlainBlock is IFUdtFDataBlock)
            {
                CollectAssignedOnlyBasedOnDbOfUdt(interfaceMemberRelevancyChecker, allValueDatas);
            }
            else
            {
                CollectAssignedOnlyBasedOnUserDb(interfaceMemberRelevancyChecker, allValueDatas);
            }

            return allValueDatas;
        }

        /// <summary>
        ///     Collects the nested UDTs within sections
        ///     Create for all input/output/etc.. empty or assigned, without care sequence or assignments of the members
        /// </summary>
        private ValueDatas CollectForIdb(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker)
        {
            var allValueDatas = new ValueDatas();
            // m_PlainBlock must be set before this runs, because all collection reads its
            // interfaces.
            CollectSections(m_PlainBlock, interfaceMemberRelevancyChecker, allValueDatas);
            return allValueDatas;
        }

        /// <summary>
        ///     Collect only with assignment for a User Db
        /// </summary>
        private void CollectAssignedOnlyBasedOnUserDb(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            var interfaceSections = GetInterfaceSections(m_PlainBlock);

            foreach (var interfaceSection in interfaceSections)
            {
                // Here the position advances for every member of the section, including members
                // that CollectIfAssigned then drops.
                var startPortion = 0u;

                foreach (var orderedComponentMember in interfaceSection.Item1.Children)
                {
                    // The block-interface side of the section pair gives the data member with the
                    // same name as the compile member.
                    var dataMember = interfaceSection.Item2.GetChildByName(orderedComponentMember.Name);
                    CollectIfAssigned(CreateBisCalculationData(dataMember, orderedComponentMember), startPortion++, interfaceMemberRelevancyChecker,
                                      blockValues);
                }
            }
        }

        /// <summary>
        ///     Collect only with assignment for an Udt Db
        /// </summary>
        private void CollectAssignedOnlyBasedOnDbOfUdt(IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            // The UDT definition goes into the values before the instance members, so the
            // definition precedes the instance-specific values.
            var udt = ((IFUdtFDataBlock) m_PlainBlock).FUdt;
            AddUdtDefinition(blockValues, udt, udt.Name);
            CollectInterfaceMemberForDbOfUdt(udt, interfaceMemberRelevancyChecker, blockValues);
        }

        /// <summary>
        ///     Collects the members that are assigned
        /// </summary>
        private void CollectInterfaceMemberForDbOfUdt(IUdt udt, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
                                                      ValueDatas blockValues)
        {
            // Only the static section is read, since the members of a UDT-based data block sit
            // there.
            var section = m_PlainBlock.CompileInterface.GetSection(Section.SectionStatic);
            foreach (var staticMember in section.Children)
            {
                // Data members here come from the resolver, not from a name lookup in the block
                // interface.
                var plainDataMember = DataMemberResolver.ResolveDataMember(staticMember);
                var bisCalculationDataChild = CreateBisCalculationData(plainDataMember, staticMember);
                AddMemberForDbOfUdt(bisCalculationDataChild, interfaceMemberRelevancyChecker, blockValues, udt.TypeInterface);
            }
        }

        /// <summary>
        ///     Tells if we are able to collect nested Udt
        /// </summary>
        private bool AddMemberForDbOfUdt(IBisCalculationData bisCalculationData, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
                                         IValueDatas blockValues, IContainedMembers udtTypeParent)
        {
            // Stays false unless this member, or some descendant of a nested UDT, added a value;
            // the caller uses it to decide whether to keep a nested UDT entry.
            var collected = false;
            var compileInterfaceMember = bisCalculationData.CompileInterfaceMember;
            if (!interfaceMemberRelevancyChecker.IsSkippable(compileInterfaceMember) &&
                interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(compileInterfaceMember))
            {
                var dataMember = bisCalculationData.DataMember;
                if (interfaceMemberRelevancyChecker.IsCalculationRelevant(dataMember))
                {
                    // The matching member of the UDT type interface provides the default values
                    // that the instance values are compared against.
                    var udtTypeMember = udtTypeParent.GetChildByName(compileInterfaceMember.Name);
                    if (compileInterfaceMember.AreYouA(DataMemberContext.Udt))
                    {
                        //creating an IValueData if it's a nested UDT
                        var udtValue = CreateNestedUdtValueDatas(compileInterfaceMember);
                        foreach (var bisCalculationDataChild in compileInterfaceMember.Children.Select(compileInterfaceMemberChild => bisCalculationData.CreateForChild(DataMemberResolver.ResolveDataMember(compileInterfaceMemberChild),
                                                                                                                                                                       compileInterfaceMemberChild)))
                        {
                            // Each child is compared against the child members of udtTypeMember,
                            // so the defaults track the nesting depth; |= keeps the flag true once
                            // any child added a value.
                            collected |= AddMemberForDbOfUdt(bisCalculationDataChild, interfaceMemberRelevancyChecker, udtValue.Item1, udtTypeMember);
                        }

                        // A nested UDT whose members all match their defaults adds nothing, so
                        // unchanged nested UDTs leave no trace in the signature values.
                        if (collected)
                        {
                            blockValues.Add(udtValue.Item2, MakeDescription(InterfaceMemberValueType.UserDefinedType, compileInterfaceMember.Udt.Name));
                        }
                    }
                    else
                    {
                        collected = AddSingleUdtElement(bisCalculationData, blockValues, udtTypeMember);
                    }
                }
            }

            return collected;
        }

        /// <summary>
        ///     Creates the IValueData with the nested UDT and its value datas 
        /// </summary>
        private Tuple<IValueDatas, IValueData> CreateNestedUdtValueDatas(IInterfaceMember member)
        {
            // The wrapper holds three elements: the UDT type name, the member name and the nested
            // container, which is still empty here and is filled by the caller.
            var udtName = member.Udt.UdtName;
            var udtValue = new ValueDatas();
            var usedDefinedTypeValueData = ValueData.Create(ValueDataType.Udt);
            usedDefinedTypeValueData.AddDataElement(ValueDataElement.Create(member.Udt.UdtName, MakeDescription(InterfaceMemberValueType.DataTypeName, udtName)));
            usedDefinedTypeValueData.AddDataElement(ValueDataElement.Create(member.Name, MakeDescription(InterfaceMemberValueType.Property, udtName)));
            usedDefinedTypeValueData.AddDataElement(ValueDataElement.Create(udtValue, MakeDescription(InterfaceMemberValueType.InstanceRelatedValue, udtName)));
            // Item1 is the container the children fill; Item2 is the wrapper the caller adds to
            // the parent only if something was collected.
            return new Tuple<IValueDatas, IValueData>(udtValue, usedDefinedTypeValueData);
        }

        /// <summary>
        ///     Collects a single element. Only for example Ulnt containing value that differing from the Udt definition
        /// </summary>
        private bool AddSingleUdtElement(IBisCalculationData bisCalculationData, IValueDatas blockValues, IFDataMember udtTypeMember)
        {
            var compileInterfaceMember = bisCalculationData.CompileInterfaceMember;
            var userDefinedValue = bisCalculationData.DataMember.Value;

            // Only a non-empty value that differs from the UDT default is collected: with a
            // default of "0", an instance value of "5" adds an entry, while "0" or an empty value
            // adds nothing and returns false.
            if (!string.IsNullOrEmpty(userDefinedValue) && (userDefinedValue != udtTypeMember.Value))
            {
                var dataElementValue = bisCalculationData.GetValue();
                var dataElementType = bisCalculationData.GetTypeName();
                var singleValueData = ValueData.Create(ValueDataType.Primitive);
                singleValueData.AddDataElement(ValueDataElement.Create(compileInterfaceMember.Name,
                                                                       MakeDescription(InterfaceMemberValueType.Property, compileInterfaceMember.Name)));
                singleValueData.AddDataElement(ValueDataElement.Create(dataElementType,
                                                                       MakeDescription(InterfaceMemberValueType.DataTypeName, compileInterfaceMember.Name)));
                singleValueData.AddDataElement(ValueDataElement.Create(dataElementValue, MakeDescription(InterfaceMemberValueType.InterfaceMemberPartValue,
                                                                                                         compileInterfaceMember.Name)));
                // Each collected element is a primitive value data of name, type name and value,
                // labelled with the plain block's name.
                blockValues.Add(singleValueData, MakeDescription(InterfaceMemberValueType.InstanceRelatedValue, m_PlainBlock.BlockName));
                return true;
            }

            return false;
        }

        private void AddUdtDefinition(ValueDatas blockValues, IUdt udt, string declaringElementName)
        {
            var allValueDatasForUdt = new ValueDatas();
            // Which calculator collects the UDT definition depends on the current signature
            // calculation version; both receive a fresh order-invariant CRC, and only the values
            // written into allValueDatasForUdt are used afterwards.
            if (FSignatureCalculationVersion.CurrentVersion == FunctionalSignatureVersion.V1)
            {
                BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceStartValueSignatureCalculator(this).CalculateUdtInterfaceSignature(
                    FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant), udt, allValueDatasForUdt);
            }
            else
            {
                BlockInterfaceSignatureCalculatorFactory.GetUdtInterfaceDefinitionSignatureCalculator(this).CalculateUdtInterfaceSignatureWithValue(
                    FSignatureFactory.CreateFSignatureCrc(FSignatureOrderAlgorithm.OrderInvariant), udt, allValueDatasForUdt);
            }

            // The definition's values are wrapped as a Block-type value data and labelled with the
            // declaring element name, which is the UDT's own name for a UDT-based data block.
            var udtDefinitionValueData = ValueData.Create(ValueDataType.Block);
            udtDefinitionValueData.AddDataElement(ValueDataElement.Create(allValueDatasForUdt, MakeDescription(InterfaceMemberValueType.UserDefinedType, udt.Name)));
            blockValues.Add(udtDefinitionValueData, MakeDescription(InterfaceMemberValueType.InstanceRelatedValue, declaringElementName));
        }

        /// <summary>
        ///     Collects the value of the members that are assigned
        /// </summary>
        private void CollectSections(IFBlock block, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            var interfaceSections = GetInterfaceSections(block);
            foreach (var interfaceSection in interfaceSections)
            {
                // Item1 gives the ordered compile members and Item2 the data members they are
                // matched against by name.
                CollectForSection(interfaceSection.Item2, interfaceSection.Item1.Children, interfaceMemberRelevancyChecker, blockValues);
            }
        }

        /// <summary>
        ///     Collects the lower levels, regardless are the values specified or assigned
        ///     (like Udt nested into Udt or Udt nested into FB)
        ///     This is also required to collect the skipped elements (like with TIA V14SP1 and lower). This applies for assigned and the empty ones
        /// </summary>
        private void CollectForSection(IContainedMembersBase<IFDataMember> parentsDataMembers, IEnumerable<ICompileInterfaceMember> idbInterfaceMember,
                                       IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker, ValueDatas blockValues)
        {
            // The position counts the non-skippable members of this section only; members that
            // cannot hold a user value or are not calculation relevant still consume a position.
            var startPosition = 0u;

            foreach (var orderedComponentMember in idbInterfaceMember)
            {
                if (!interfaceMemberRelevancyChecker.IsSkippable(orderedComponentMember))
                {
                    if (interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(orderedComponentMember))
                    {
                        var dataMember = parentsDataMembers.GetChildByName(orderedComponentMember.Name);
                        if (interfaceMemberRelevancyChecker.IsCalculationRelevant(dataMember))
                        {
                            CheckSingleIdbMember(CreateBisCalculationData(dataMember, orderedComponentMember), startPosition, interfaceMemberRelevancyChecker,
                                                 blockValues);
                        }
                    }

                    startPosition += 1;
                }
            }
        }

        /// <summary>
        ///     Collect only the explicitly set values
        /// </summary>
        private void CheckSingleIdbMember(IBisCalculationData bisCalculationData, uint startPos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
                                          ValueDatas blockValues)
        {
            // The collector is chosen from the compile member's type; only combined types get a
            // child relevancy checker, and all other members receive null.
            var member = this.CompileInterfaceMemberInterfaceSignatureCollectorFactory.GetCompileInterfaceMemberInterfaceSignatureCalculator(this, bisCalculationData.CompileInterfaceMember);
            IInterfaceMemberRelevancyChecker interfaceMemberRelevancyCheckerForChild = null;
            if (member.IsOfCombinedType)
            {
                interfaceMemberRelevancyCheckerForChild = interfaceMemberRelevancyChecker.GetInterfaceMemberRelevancyCheckerForChild(GetRelevancyCheckMemberName(bisCalculationData));
            }

            // The flag passed here is true, while CollectIfAssigned passes false; apart from the
            // position source, this is the only difference between the two collection paths at the
            // collector call.
            member.CollectForInterfaceSignature(bisCalculationData, startPos, interfaceMemberRelevancyCheckerForChild, true, blockValues);
        }

        /// <summary>
        ///     Collect only the members where any value is assigned
        /// </summary>
        private void CollectIfAssigned(IBisCalculationData bisCalculationData, uint interfacePos, IInterfaceMemberRelevancyChecker interfaceMemberRelevancyChecker,
                                       ValueDatas blockValues)
        {
            // All three checks must pass: the member is not skippable, its data member is
            // calculation relevant, and it can hold a user-defined value.
            if (!interfaceMemberRelevancyChecker.IsSkippable(bisCalculationData.CompileInterfaceMember) &&
                interfaceMemberRelevancyChecker.IsCalculationRelevant(bisCalculationData.DataMember) &&
                interfaceMemberRelevancyChecker.CanHaveUserDefinedValue(bisCalculationData.CompileInterfaceMember))
            {
                var member = this.CompileInterfaceMemberInterfaceSignatureCollectorFactory.GetCompileInterfaceMemberInterfaceSignatureCalculator(this, bisCalculationData.CompileInterfaceMember);

                IInterfaceMemberRelevancyChecker interfaceMemberRelevancyCheckerForChild=null;
                if (member.IsOfCombinedType)
                {
                    interfaceMemberRelevancyCheckerForChild = interfaceMemberRelevancyChecker.GetInterfaceMemberRelevancyCheckerForChild(GetRelevancyCheckMemberName(bisCalculationData));
                }

                member.CollectForInterfaceSignature(bisCalculationData, interfacePos, interfaceMemberRelevancyCheckerForChild, false, blockValues);
            }
        }        

        #endregion

        /// <summary>
        /// Fixes both the order in which sections are walked and the set of section keys used when
        /// grouping members.
        /// </summary>
        protected readonly Section[] m_SectionOrder =
        {
            Section.Input,
            Section.Output,
            Section.SectionInOut,
            Section.SectionTemp,
            Section.SectionStatic,
            Section.Constant,
            Section.Return
        };

        /// <returns>Dictional of ComponentMember lists per section</returns>
        private IDictionary<Section, IList<ICompileInterfaceMember>> CreateChildSectionDictionaryFor(Section[] sectionOrder,
                                                                                                     IEnumerable<ICompileInterfaceMember> children)
        {
            // The dictionary is pre-filled with an empty list per section; a child whose section
            // is not in sectionOrder is silently dropped by the TryGetValue check.
            IDictionary<Section, IList<ICompileInterfaceMember>> compileInterfaceMembers =
                new Dictionary<Section, IList<ICompileInterfaceMember>>(sectionOrder.Count());
            foreach (var section in sectionOrder)
            {
                IList<ICompileInterfaceMember> compileInterfaceMemberList = new List<ICompileInterfaceMember>();
                compileInterfaceMembers.Add(section, compileInterfaceMemberList);
            }

            foreach (var childCompileInterfaceMember in children)
            {
                IList<ICompileInterfaceMember> compileInterfaceMemberList;
                if (compileInterfaceMembers.TryGetValue(childCompileInterfaceMember.Section, out compileInterfaceMemberList))
                {
                    compileInterfaceMemberList.Add(childCompileInterfaceMember);
                }
            }

            return compileInterfaceMembers;
        }

        /// <summary>
        /// The block whose interfaces are collected; every collect method reads it, so it must be
        /// assigned before the calculation helpers are called.
        /// </summary>
        protected Siemens.Welrator.Safety.Interface.FOM.IFBlock m_PlainBlock;
        protected Siemens.Welrator.Safety.Interface.FOM.IFBlock m_CodedBlock;

        /// <summary>
        /// Holds the collected values per block name and serves them both to later calculations and
        /// to GetValueElements.
        /// </summary>
        private readonly IDictionary<string, ValueDatas> m_BlockInterfaceValues;
        public IFSignatureFactory FSignatureFactory { get; }

        public IDataMemberConverter DataMemberConverter { get; }
        protected IBlockInterfaceSignatureCalculatorFactory BlockInterfaceSignatureCalculatorFactory { get; }
        public IDataMemberResolver DataMemberResolver { get; }
        /// <summary>
        /// Both mappers are fetched from the factory on every access rather than stored.
        /// </summary>
        public IDataTypeMapper DataTypeMapper => BlockInterfaceSignatureCalculatorFactory.GetDataTypeMapper();
        public ICompileInterfaceMemberInterfaceSignatureCollectorFactory CompileInterfaceMemberInterfaceSignatureCollectorFactory => BlockInterfaceSignatureCalculatorFactory.GetDataMemberInterfaceSignatureCalculatorFactory();
        public IEnumerable<IVisualizationFormatterConsumer> GetValueElements(IFBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            // Returns the cached values for the block, or an empty sequence if no calculation has
            // stored values under that name.
            return m_BlockInterfaceValues.ContainsKey(block.Name) ? new[] { m_BlockInterfaceValues[block.Name] } : Enumerable.Empty<IVisualizationFormatterConsumer>();
        }

        /// <summary>
        ///     Collects the InterfaceMemberSections from an OnlineFBlock and returns the sequence of this sections
        /// </summary>
        private IEnumerable<Tuple<IContainedMembersBase<ICompileInterfaceMember>, IInterfaceSection>> GetInterfaceSections(IFBlock block)
        {
            var compileInterface = block.CompileInterface;
            var blockInterface = block.BlockInterface;

            // The Select is lazy, so the sections are fetched on enumeration, always in
            // m_SectionOrder order, as compile and block-interface pairs.
            return m_SectionOrder.Select(t => new Tuple<IContainedMembersBase<ICompileInterfaceMember>, IInterfaceSection>(compileInterface.GetSection(t),
                blockInterface.GetInterfaceSection(t)));
        }

    }
}
