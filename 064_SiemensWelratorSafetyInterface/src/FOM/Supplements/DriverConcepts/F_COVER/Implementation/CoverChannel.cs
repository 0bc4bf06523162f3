/*
 * Wraps a failsafe channel core as a cover channel and navigates from it to related cover objects.
 * These are the owning module's cover supplement, the linked schema and instance data block (each
 * wrapped through the shared factory), and the channel's own criteria. Schema and CoverInstance
 * throw FomException when their link is absent. Criteria are matched by a channel number counted
 * within the channel's own direction.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    /// <summary>
    /// Defines the Cover Channel.
    /// </summary>
    internal class CoverChannel
        : SupplementBase<IFChannelCore>, ICoverChannel
    {
        public CoverChannel(IFChannelCore fObject, ISupplementCachingFailsafeObjectFactory fomFactory)
            : base(fObject, fomFactory)
        {
        }

        /// <summary>
        /// Returns the channel of this instance.
        /// </summary>
        public IFChannelCore Channel
        {
            get { return FObject; }
        }

        public IFModule FModule
        {
            get { return Channel.FModule; }
        }

        public ICoverModule CoverModule
        {
            get
            {
                // The module supplement is resolved again on every read and is not cached.
                return Channel.FModule.GetDriverConceptModule<ICoverModule>();
            }
        }

        public bool HasSchema
        {
            get
            {
                return CoreObject.HasLinkedObjectNotTRef(FChannelInfo.FChannelInfoToChannelFunctionBlock);
            }
        }

        /// <summary>
        /// Gets the channel cover schema of this instance.
        /// </summary>
        public IChannelDriverSchema Schema
        {
            get
            {
                if (!HasSchema)
                    throw new FomException("This channel has no Schema!");

                // GetLinkedObject is only reached after HasSchema has confirmed that the link
                // exists.
                var core = CoreObject.GetLinkedObject(FChannelInfo.FChannelInfoToChannelFunctionBlock);
                return FomFactory.Create<IChannelDriverSchema>(core);
            }
        }

        public IDriverCoverInstance CoverInstance
        {
            get
            {
                if (!HasInstance)
                    throw new FomException("This channel has no CoverInstance!");

                var core = CoreObject.GetLinkedObject(FChannelInfo.FChannelInfoToChannelInstanceDataBlock);
                return FomFactory.Create<IDriverCoverInstance>(core);
            }
        }

        public ICoverChannelInstance Instance
        {
            // If no instance data block is linked, this throws through CoverInstance.
            get { return this.CoverInstance.GetCoverChannelInstanceFor(this); }
        }

        public uint ChannelNumberOfMyDirection
        {
            get
            {
                // For an output channel on a module that is also an input module, the module's
                // input channel count is subtracted. For example, ChannelNumber 6 with 4 input
                // channels gives 2. Input channels, and outputs on modules that are not input
                // modules, keep their own number.
                uint numberOfChannelsInOtherDirection = 0U;
                if (Channel.IsOutput)
                {
                    IFModule module = FModule;
                    if (module.IsInput)
                        numberOfChannelsInOtherDirection = module.InputChannelCount;
                }
                return Channel.ChannelNumber - numberOfChannelsInOtherDirection;
            }
        }

        /// <summary>
        /// Gets the cover channel criteria of this instance.
        /// </summary>
        public ICoverChannelCriteria CoverChannelCriteria
        {
            get
            {
                ICoverCriteria coverCriteria;
                // Outputs on a module that is also an input module are matched against
                // ShadowCriteria; every other channel uses UserRelevantCriteria.
                if (Channel.IsOutput && FModule.IsInput)
                    coverCriteria = CoverModule.ShadowCriteria;
                else
                    coverCriteria = CoverModule.UserRelevantCriteria;

                // Single throws if no criterion, or more than one, has this direction-relative
                // channel number.
                return coverCriteria.GetAllCoverChannelCriterias().Single(
                    t => t.ChannelNumberOfMyDirection == ChannelNumberOfMyDirection);
            }
        }

        private bool HasInstance
        {
            get
            {
                return CoreObject.HasLinkedObjectNotTRef(FChannelInfo.FChannelInfoToChannelInstanceDataBlock);
            }
        }
    }
}
