/*
 * Base for helpers that compute extra data for one fail-safe channel, reached through its module,
 * data structure and module information. A derived class puts its one-time work in ResolveIt and
 * calls SingleResolveAndCheckForIsValid before reading cached results, so validity is checked on
 * every read but resolution runs once. Earlier channels of the same direction can be visited in
 * module order.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using IFChannelCore = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.IFChannelCore;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal abstract class ChannelExtensionBase
    {
        /// <summary>
        /// Set only after ResolveIt returns, so an exception in ResolveIt leaves it false and the
        /// next call resolves again; nothing in this class resets it, so cached results are not
        /// recomputed.
        /// </summary>
        private bool m_Resolved;

        protected abstract void ResolveIt();

        protected ChannelExtensionBase(IFChannel fChannel)
        {
            if (fChannel == null)
            {
                throw new ArgumentNullException("fChannel");
            }

            FChannel = fChannel;
        }

        protected IFChannel FChannel
        {
            get;
        }

        protected IFModule FModule
        {
            get
            {
                return FChannel.FModule;
            }
        }

        protected IFModuleDataStructureExtension DataStructure
        {
            get
            {
                return FModule.DataStructure;
            }
        }

        protected IFModuleInformation ModuleInformation
        {
            get
            {
                return FModule.ModuleInformation;
            }
        }

        protected void SingleResolveAndCheckForIsValid()
        {
            CheckForIsValid();
            if (!m_Resolved)
            {
                ResolveIt();
                m_Resolved = true;
            }
        }

        protected bool HasSameDirection(IFChannel otherChannel)
        {
            return FChannel.IsOutput == otherChannel.IsOutput;
        }

        /// <summary>
        /// Example: value 5 and bitPosition 2 give 5 &amp; 4 = 4, which equals 4, so true.
        /// Convert.ToInt32 throws OverflowException for a position above int.MaxValue.
        /// </summary>
        protected static bool BitIsSet(uint value, uint bitPosition)
        {
            var bit = Convert.ToInt32(bitPosition);
            return ((int)(value & (1 << bit)) == (1 << bit));
        }

        /// <summary>
        /// Walks FModule.FChannels in order, calls back for channels with the same IsOutput value,
        /// and stops on reaching this channel, which is not passed; if this channel is not in the
        /// list, every same-direction channel is visited.
        /// </summary>
        protected void IterateChannelsTillMySelfSameDirection(Action<IFChannel> callback)
        {
            foreach (var fChannel in FModule.FChannels)
            {
                if (ChannelEquals(fChannel))
                {
                    return;
                }

                if (HasSameDirection(fChannel))
                {
                    callback(fChannel);
                }
            }
        }

        private bool ChannelEquals(IFChannel otherFChannel)
        {
            return FChannel.Equals(otherFChannel);
        }

        /// <summary>
        /// Only a channel that is an IFChannelCore can fail this check; any other IFChannel
        /// implementation passes.
        /// </summary>
        protected void CheckForIsValid()
        {
            var myCoreObject = FChannel as IFChannelCore;
            if (myCoreObject != null && myCoreObject.IsValid == false)
            {
                throw new InvalidOperationException("The channel is not valid any more!");
            }
        }
    }
}
