using System.Linq;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
    /// <summary>
    /// A channel driver block of the safety system library and the channels it drives: their direction and data
    /// types, and, where the library has a block with and one without channel passivation, whether the channels are
    /// passivated channel by channel (the information's channel qualifier flag, set from the channel passivation).
    /// An invalid channel type is driven by no block.
    /// </summary>
    internal abstract class ChannelBlockSpecifierBase : IChannelBlockSpecifier
    {
        private readonly bool m_IsInput;
        private readonly bool? m_NeedsChannelQualifiers;
        private readonly ProfisafeDataType[] m_DataTypes;

        protected ChannelBlockSpecifierBase(string blockName, bool isInput, bool? needsChannelQualifiers, params ProfisafeDataType[] dataTypes)
        {
            BlockName = blockName;
            m_IsInput = isInput;
            m_NeedsChannelQualifiers = needsChannelQualifiers;
            m_DataTypes = dataTypes;
        }

        public string BlockName { get; }

        public bool IsResponsibleFor(ChannelDriverBlockInformation blockInformation)
        {
            if (blockInformation == null || !blockInformation.IsValid())
            {
                return false;
            }

            var channelType = blockInformation.FChannelType;
            return (m_IsInput ? channelType.IsInput : channelType.IsOutput && !channelType.IsInput)
                   && m_DataTypes.Contains(channelType.DataType)
                   && (m_NeedsChannelQualifiers == null || m_NeedsChannelQualifiers == blockInformation.NeedChannelQualifiers);
        }
    }
}
