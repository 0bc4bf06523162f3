using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    /// <summary>
    /// The cover instance view of an instance data block of a driver cover: the user relevant instance of a module
    /// (linked from its module info) or its shadow instance for the output part of an in/out module. Its criteria are
    /// those of its cover schema; its channel driver instances are the CH_n members of the block.
    /// </summary>
    internal class DriverCoverInstance : DriverCoverResolveBase<IFInstanceDataBlock>, IDriverCoverInstance
    {
        private const string ChannelDriverPrefix = "CH_";

        public DriverCoverInstance(IFInstanceDataBlock fObject, ISupplementCachingFailsafeObjectFactory fomFactory,
            ICoverEntityFactory coverEntityFactory)
            : base(fObject, fomFactory, coverEntityFactory)
        {
        }

        public IFInstanceDataBlock Block => FObject;

        public IDriverCoverSchema Schema => FomFactory.Create<IDriverCoverSchema>(FObject.FunctionBlock);

        public bool HasModule => FindModule() != null;

        public ICoverModule Module
        {
            get
            {
                var module = FindModule();
                if (module == null)
                {
                    throw new InvalidOperationException("The cover instance " + FObject.Name + " has no module.");
                }
                return module;
            }
        }

        /// <summary>
        /// The module's channels of this instance's direction (an in/out module's user relevant instance takes its
        /// inputs, its shadow instance its outputs), by their channel number in that direction (the n of CH_n).
        /// </summary>
        public IDictionary<uint, ICoverChannel> GetCoverChannelsWithChannelNumbers
        {
            get
            {
                var direction = CoverCriteria.Direction;
                return Module.Channels
                    .Where(t => direction == Direction.Input ? t.Channel.IsInput : t.Channel.IsOutput)
                    .ToDictionary(t => t.ChannelNumberOfMyDirection);
            }
        }

        public ICoverChannelInstance GetCoverChannelInstanceFor(ICoverChannel coverChannel)
        {
            if (coverChannel == null)
            {
                throw new ArgumentNullException(nameof(coverChannel));
            }

            var channelMultiInstance = FObject.CompileInterface.GetChildByNameOrDefault(
                ChannelDriverPrefix + coverChannel.ChannelNumberOfMyDirection, Section.STAT);
            if (channelMultiInstance == null)
            {
                throw new InvalidOperationException("The cover instance has no channel driver "
                                                    + ChannelDriverPrefix + coverChannel.ChannelNumberOfMyDirection + ".");
            }
            return m_CoverEntityFactory.CreateChannelInstance(coverChannel, channelMultiInstance);
        }

        public IEnumerable<ICompileInterfaceMember> ChannelInstances => GetChannelDriverInstances().Select(t => t.Item2);

        /// <summary>
        /// The plain member's user signal names the member of the cover's drivers that carries it (a path such as
        /// M_REC.QBAD); that member of this instance is returned.
        /// </summary>
        public ICompileInterfaceMember GetCodedProfisafeDataMemberForPlain(string plainDataMemberName, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (plainDataMemberName == null)
            {
                throw new ArgumentNullException(nameof(plainDataMemberName));
            }

            var memberPath = m_CoverEntityFactory.CreateProcessImageMemberNames(Schema.Block, libraryKnowHowPlus)
                .GetDriverUserSignal(plainDataMemberName);
            ICompileInterfaceMember member = null;
            foreach (var name in memberPath.Split('.'))
            {
                member = member == null ? FObject.CompileInterface.GetChildByNameOrDefault(name) : member.GetChildByNameOrDefault(name);
                if (member == null)
                {
                    throw new InvalidOperationException("The cover instance has no member " + memberPath + " for " + plainDataMemberName + ".");
                }
            }
            return member;
        }

        protected override ICoverCriteria GetCoverCriteria()
        {
            return Schema.CoverCriteria;
        }

        /// <summary>
        /// The user relevant instance is linked from its module info; a shadow instance only through its block info,
        /// so it is found among the CPU's modules.
        /// </summary>
        private ICoverModule FindModule()
        {
            var moduleInfo = CoreObject.GetLinkedObjects(FModuleInfo.InRelations.CoverInstanceDataBlockToFModuleInfo)
                .ToListAndDispose().SingleOrDefault();
            ICoreObject moduleCore;
            if (moduleInfo != null && moduleInfo.TryGetLinkedObject(FModuleInfo.FModuleInfoToDeviceItemData, out moduleCore))
            {
                return FomFactory.Create<ICoverModule>(moduleCore);
            }

            return FObject.FCpu.FModules
                .Select(t => t.GetDriverConceptModule<ICoverModule>())
                .FirstOrDefault(t => t.HasShadowInstance && t.ShadowInstance.Block.Equals(FObject));
        }
    }
}
