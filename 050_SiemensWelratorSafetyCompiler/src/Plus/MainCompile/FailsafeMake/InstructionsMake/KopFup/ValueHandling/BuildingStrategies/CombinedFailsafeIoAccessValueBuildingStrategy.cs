/*
 * Builds one combined interface value for a plain failsafe I/O ident whose type is a UDT spread
 * over several cover subchannels. Build checks its arguments and finds the cover module for the
 * ident's absolute offset and area. It resolves the driver cover instance from that module and
 * registers the instance's data block on the coded tree. It then asks the coded tree's cover cache
 * for a map from each UDT data member to its coded member. Walking the UDT members recursively, it
 * turns each nested UDT into a nested combined value and each leaf into an instance value taken
 * from that map.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    /// <summary>
    /// Unlike the strategies derived from GlobalRoutedValueBuildingStrategyBase, this one overrides
    /// Build directly and receives the user pin and coded tree as arguments.
    /// </summary>
    internal class CombinedFailsafeIoAccessValueBuildingStrategy: RoutedValueBuildingStrategyBase
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly ICoverDriverCodedTreeRegistration m_CoverDriverCodedTreeRegistration;
        private readonly IPlainCodedVariableConventions m_CodedVariableConventions;
        private readonly IFModules m_FModules;
        /// <summary>
        /// Null until the first successful channel lookup; a failed lookup leaves it null, so the
        /// next access to CoverModule tries again.
        /// </summary>
        private ICoverModule m_CoverModule;

        public CombinedFailsafeIoAccessValueBuildingStrategy(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory, ILibraryKnowHowPlus libraryKnowHowPlus, ICoverDriverCodedTreeRegistration coverDriverCodedTreeRegistration, IPlainCodedVariableConventions codedVariableConventions, IFModules fModules): base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_CoverDriverCodedTreeRegistration = coverDriverCodedTreeRegistration;
            m_CodedVariableConventions = codedVariableConventions;
            m_FModules = fModules;
        }

        private Direction AreaOfIdent
        {
            get
            {
                var plainIdent = PlainIdentWrapper as ISimpleAccessWrapper;
                // A process image output range yields Direction.Input and every other range yields
                // Direction.Output; the same result keys both the channel lookup and the driver
                // cover instance.
                return plainIdent.Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Process_image_output ? Direction.Input : Direction.Output;
            }
        }

        private ICoverModule CoverModule
        {
            get
            {
                // The module is looked up once per strategy object and reused by every later Build
                // call.
                if (m_CoverModule != null) return m_CoverModule;
                try
                {
                    m_CoverModule = m_FModules.GetUsedChannelFor(((ISimpleAccessWrapper) PlainIdentWrapper).AbsOffset, AreaOfIdent).CoverModule;
                }
                catch (FCoverChannelNotFoundException e)
                {
                    // The new exception carries the variable name and keeps the original as inner
                    // exception, so the lookup's own message stays available.
                    throw new FCoverChannelNotFoundException(String.Format("Could not find channel for ident '{0}'. Ident might be flagged failsafe when it is not -> Workaround: Change address in tagtable and revert.", PlainIdentWrapper.VariableName), e);
                }
                return m_CoverModule;
            }
        }

        protected override IInterfaceValue Build(IFUserPin userPin, ICodedTree codedTree)
        {
            if (null == userPin)
            {
                throw new ArgumentNullException("userPin");
            }

            if (null == codedTree)
            {
                throw new ArgumentNullException("codedTree");
            }

            // The instance data block is registered here, before any member value is built; the
            // returned instance's block later serves as the callable for every combined level.
            var driver = GetDataBlock(codedTree);
            var dataMembersWiredToUdtMap = GetAllDataMembersWiredToUdtMap(codedTree.CoverCache);
            // Only the top level gets the caller's user pin and a coded name derived from the
            // ident's variable name; the recursion below uses member names and passes no pin.
            var plainValue = GetUdtCombinedValue(userPin, m_CodedVariableConventions.GetCodedVariableName(((ISimpleAccessWrapper)PlainIdentWrapper).VariableName, false), PlainIdentWrapper.Udt.TypeInterface.Children, dataMembersWiredToUdtMap, driver, codedTree);
            return plainValue;
        }

        /// <summary>
        /// For a UDT with a bool A and a nested UDT S holding B and C, the result is a combined
        /// value holding the instance value for A and a combined value named after S that holds
        /// those for B and C.
        /// </summary>
        private IInterfaceValue GetUdtCombinedValue(IFUserPin userPin, string codedVariableName, IEnumerable<IFDataMember> udtChildren, IDictionary<IFDataMember, ICompileInterfaceMember> dataMembersWiredToUdtMap, IDriverCoverInstance coverInstance, ICodedTree codedTree)
        {
            var members = new List<IInterfaceValue>();
            foreach (var udtChild in udtChildren)
            {
                if (udtChild.AreYouA(DataMemberContext.DataUDT))
                {
                    members.Add(GetUdtCombinedValue(null, m_CodedVariableConventions.GetCodedVariableName(udtChild.Name, false), udtChild.Children, dataMembersWiredToUdtMap, coverInstance, codedTree));
                    continue;
                }
                if (udtChild.AreYouA(DataMemberContext.DataUDTArray))
                {
                    throw new NotImplementedException("This combined type is not implemented yet!");
                }
                // Each leaf must be a key of the map; a member missing from it makes the indexer
                // throw KeyNotFoundException.
                members.Add(InterfaceValueFactory.CreateInterfaceInstanceValueForGlobalIdb(dataMembersWiredToUdtMap[udtChild].Block as IFInstanceDataBlock, dataMembersWiredToUdtMap[udtChild], codedTree));
            }
            return InterfaceValueFactory.CreateCombinedGlobalValue(codedVariableName, userPin, codedTree.GetCallableFor(coverInstance.Block), members);
        }

        private IDriverCoverInstance GetDataBlock(ICodedTree codedTree)
        {
            var instanceDb = CoverModule.GetDriverCoverInstanceFor(AreaOfIdent);
            // Runs on every Build call and passes the base class's Runtimegroup along with the
            // coded tree.
            m_CoverDriverCodedTreeRegistration.RegisterInstanceDataBlockFor(instanceDb.Block, codedTree, Runtimegroup);
            return instanceDb;
        }

        private IDictionary<IFDataMember, ICompileInterfaceMember> GetAllDataMembersWiredToUdtMap(ICoverCache coverCache)
        {
            var simpleAccessInfo = ((ISimpleAccessWrapper)PlainIdentWrapper);
            // Repeats the mapping of AreaOfIdent, so the cover cache is queried with the same
            // direction that was used to find the cover module.
            var areaOfIdent = simpleAccessInfo.Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Process_image_output ? Direction.Input : Direction.Output;
            return coverCache.GetCodedQualifiersOrValuesForSubChannelsOfUdtMap(simpleAccessInfo.AbsOffset, areaOfIdent, simpleAccessInfo.Udt, m_LibraryKnowHowPlus);
        }
    }
}
