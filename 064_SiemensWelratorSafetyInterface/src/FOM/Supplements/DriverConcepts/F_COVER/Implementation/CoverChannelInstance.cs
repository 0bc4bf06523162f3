/*
 * Resolves the process-image members of one cover channel's multi-instance for given sub-channels.
 * The member name comes from an IProcessImageMemberNames that is created on first use from the
 * schema's block and the know-how object passed, and is then cached. That name is then looked up
 * among the multi-instance's children. The Direction overload chooses the qualifier only for Input
 * addresses inside the channel's qualifier range. The sub-channel is the address modulo 8, except
 * that qualifiers of channels with a nonzero data type always use sub-channel 0.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    internal class CoverChannelInstance : ICoverChannelInstance,
                                          IContainedCoverMultiInstance
    {
        private readonly ICoverChannel m_CoverChannel;
        private readonly ICoverEntityFactory m_CoverEntityFactory;
        /// <summary>
        /// Set once on first use; a different know-how object passed on a later call has no effect.
        /// </summary>
        private IProcessImageMemberNames m_ProcessImageMemberNames;

        public CoverChannelInstance(ICoverChannel coverChannel, ICompileInterfaceMember channelMultiInstance,
            ICoverEntityFactory coverEntityFactory)
        {
            m_CoverChannel = coverChannel;
            MultiInstance = channelMultiInstance;
            m_CoverEntityFactory = coverEntityFactory;
        }

        public IDriverCoverSchema Schema
        {
            get { return m_CoverChannel.CoverInstance.Schema; }
        }

        public IDriverCoverInstance Instance
        {
            get { return m_CoverChannel.CoverInstance; }
        }

        public ICompileInterfaceMember MultiInstance { get; }

        public ICompileInterfaceMember GetCodedQualifierForSubChannel(byte subChannel, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            var memberName = GetProcessImageMemberNames(libraryKnowHowPlus).GetCodedQualifierMemberName(subChannel);
            return MultiInstance.GetChildByNameOrDefault(memberName);
        }

        public ICompileInterfaceMember GetCodedValueForSubChannel(byte subChannel, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            var memberName = GetProcessImageMemberNames(libraryKnowHowPlus).GetCodedValueMemberName(subChannel);
            return MultiInstance.GetChildByNameOrDefault(memberName);
        }

        public ICompileInterfaceMember GetCodedQualifierOrValueForSubChannel(uint overallBitAddress,
            ILibraryKnowHowPlus libraryKnowHowPlus, bool forQualifier)
        {
            if (forQualifier)
                return GetCodedQualifierForSubChannel(GetSubChannelNumberForQualifier(overallBitAddress),
                    libraryKnowHowPlus);

            // Example: address 13 gives sub-channel 13 % 8 = 5; the byte cast cannot overflow
            // because the remainder is 0 to 7.
            return GetCodedValueForSubChannel((byte)(overallBitAddress % 8), libraryKnowHowPlus);
        }

        public ICompileInterfaceMember GetCodedQualifierOrValueForSubChannel(uint overallBitAddress,
            Direction bitAddressArea, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            // Output addresses always resolve to the value member, whatever the qualifier range
            // says.
            var addressInMyQualifierRange = bitAddressArea == Direction.Input &&
                                            IsInMyQualifierAddressRange(overallBitAddress);
            return GetCodedQualifierOrValueForSubChannel(overallBitAddress, libraryKnowHowPlus, addressInMyQualifierRange);
        }

        private bool IsInMyQualifierAddressRange(uint overallBitAddress)
        {
            return m_CoverChannel.Channel.IsInQualifierRange(overallBitAddress);
        }

        private IProcessImageMemberNames GetProcessImageMemberNames(ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            // There is no synchronization, so two concurrent first calls may each create an
            // instance.
            if (m_ProcessImageMemberNames == null)
                m_ProcessImageMemberNames = m_CoverEntityFactory
                    .CreateProcessImageMemberNames(m_CoverChannel.Schema.Block, libraryKnowHowPlus);
            return m_ProcessImageMemberNames;
        }

        private byte GetSubChannelNumberForQualifier(uint overallBitAddress)
        {
            // With DataType 0 the qualifier follows the bit (address 10 gives 2); any other data
            // type uses sub-channel 0 for every address.
            if (m_CoverChannel.Channel.DataType != 0)
                return 0;

            return (byte)(overallBitAddress % 8);
        }
    }
}
