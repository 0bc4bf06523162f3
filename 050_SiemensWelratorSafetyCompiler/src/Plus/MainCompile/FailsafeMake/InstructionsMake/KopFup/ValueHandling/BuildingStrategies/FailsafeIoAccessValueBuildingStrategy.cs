/*
 * Resolves a plain failsafe I/O ident to the coded qualifier or value member of its cover
 * subchannel, and to the data block that holds it. The channel is found from the ident's absolute
 * offset and area on first use and then cached. GetDataBlock and GetVariableInDataBlock both go
 * through that cached channel, so whichever runs first performs the lookup. GetDataBlock obtains
 * the block from the cover driver registration, passing the coded tree and runtime group.
 */
using System;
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

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class FailsafeIoAccessValueBuildingStrategy: GlobalRoutedValueBuildingStrategyBase
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly ICoverDriverCodedTreeRegistration m_CoverDriverCodedTreeRegistration;
        private readonly IFModules m_FModules;
        /// <summary>
        /// Stays null after a failed lookup, so each access retries until one succeeds.
        /// </summary>
        private ICoverChannel m_CoverChannel;

        public FailsafeIoAccessValueBuildingStrategy(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory, ILibraryKnowHowPlus libraryKnowHowPlus, ICoverDriverCodedTreeRegistration coverDriverCodedTreeRegistration, IFModules fModules): base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_CoverDriverCodedTreeRegistration = coverDriverCodedTreeRegistration;
            m_FModules = fModules;
        }

        private ICoverChannel CoverChannel
        {
            get
            {
                if (m_CoverChannel != null) return m_CoverChannel;
                try
                {
                    m_CoverChannel = m_FModules.GetUsedChannelFor(GetAbsolutOffset(), AreaOfIdent);
                }
                catch (FCoverChannelNotFoundException e)
                {
                    // Adds the variable name to the message and keeps the original exception as
                    // inner exception.
                    throw new FCoverChannelNotFoundException(String.Format("Could not find channel for '{0}'. Ident might be flagged failsafe when it is not -> Workaround: Change address in tagtable and revert.", PlainIdentWrapper.VariableName), e);
                }
                return m_CoverChannel;
            }
        }

        private Direction AreaOfIdent
        {
            get
            {
                var plainIdent = PlainIdentWrapper as ISimpleAccessWrapper;
                // Maps a process image output range to Direction.Input and all other ranges to
                // Direction.Output.
                return plainIdent.Range == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Process_image_output ? Direction.Input : Direction.Output;
            }
        }

        protected override ICompileInterfaceMember GetVariableInDataBlock()
        {
            // The absolute offset that picked the channel also picks the subchannel inside the
            // channel's instance, and the library know-how is passed along to resolve the coded
            // member.
            return CoverChannel.Instance.GetCodedQualifierOrValueForSubChannel(Convert.ToUInt32(GetAbsolutOffset()), AreaOfIdent, m_LibraryKnowHowPlus);
        }

        protected override IFDataBlock GetDataBlock()
        {
            return m_CoverDriverCodedTreeRegistration.GetDataBlockFor(CoverChannel, CodedTree, Runtimegroup);
        }

        private uint GetAbsolutOffset()
        {
            // The cast throws InvalidCastException if the wrapper is not an ISimpleAccessWrapper.
            return ((ISimpleAccessWrapper) PlainIdentWrapper).AbsOffset;
        }
    }
}
