/*
 * Implements a fail-safe channel that is identified only by its number and its module model, not
 * by a core object of its own. The constructor has three factory-made extensions built against
 * this instance and then forwards addressing, sub-channel and channel-type queries to them, so all
 * computation lives in those extensions. Equality and hashing rest on the channel number plus the
 * module model's core object, and the module is obtained from the fail-safe object factory.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class ChannelWithoutCore : IFChannel
    {
        private readonly IFChannelAddressing m_ChannelAddressing;
        private readonly IFSubChannels m_SubChannels;
        private readonly IFChannelType m_ChannelType;
        private readonly IFModuleModel m_FModuleModel;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public ChannelWithoutCore(uint channelNumber, IFModuleModel fModuleModel, IFChannelExtensionFactory fChannelExtensionFactory, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (fModuleModel == null)
            {
                throw new ArgumentNullException("fModuleModel");
            }

            if (fChannelExtensionFactory == null)
            {
                throw new ArgumentNullException("fChannelExtensionFactory");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            // ChannelNumber and the model are stored before the factory calls because each
            // extension receives this partly built instance; the extension fields are still null
            // while the factories run, so an extension must not query addressing, sub-channel or
            // type members of this channel from its constructor.
            ChannelNumber = channelNumber;
            
            m_FModuleModel = fModuleModel;
            m_FailsafeObjectFactory = failsafeObjectFactory;

            m_ChannelAddressing = fChannelExtensionFactory.CreateChannelAddressing(this);
            m_SubChannels = fChannelExtensionFactory.CreateSubChannels(this);
            m_ChannelType = fChannelExtensionFactory.CreateChannelType(this);
        }

        /// <summary>
        /// Joins the module core's hash and the channel number as invariant-culture text before
        /// hashing, so channels equal under Equals get equal codes; for example hash 12 with
        /// channel 3 and hash 1 with channel 23 both hash the text "123", which is only a collision
        /// and does not make them equal.
        /// </summary>
        public override int GetHashCode()
        {
            return (m_FModuleModel.ModuleCore.GetHashCode().ToString(CultureInfo.InvariantCulture) + ChannelNumber.ToString(CultureInfo.InvariantCulture)).GetHashCode();
        }

        /// <summary>
        /// Only another ChannelWithoutCore can be equal; channel numbers are compared first and
        /// module cores only when the numbers match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ChannelWithoutCore;
            if (other != null)
            {
                if (ChannelNumber != other.ChannelNumber)
                {
                    return false;
                }

                return m_FModuleModel.ModuleCore.Equals(other.m_FModuleModel.ModuleCore);
            }

            return false;
        }

        public uint ChannelNumber
        {
            get;
        }

        public IFModule FModule
        {
            get
            {
                // The factory is asked for the module on every access; no module is stored here.
                return m_FailsafeObjectFactory.Create<IFModule>(m_FModuleModel.ModuleCore);
            }
        }

        /// <summary>
        /// Code that asks for the driver-concept channel, such as FChannelAddressing when it
        /// resolves value offsets or qualifier addresses, receives NotSupportedException for a
        /// channel of this type.
        /// </summary>
        public ICoverChannel GetDriverConceptChannel()
        {
            throw new NotSupportedException();
        }

        public IFCpu FCpu
        {
            get
            {
                return FModule.FCpu;
            }
        }

        /// <summary>
        /// The addressing members from here to BitStartAddress pass straight through to the
        /// addressing extension made by the factory.
        /// </summary>
        public uint BitLength
        {
            get
            {
                return m_ChannelAddressing.BitLength;
            }
        }

        public byte GetSubChannelOfQualifierBitAddress(uint qualifierAddress)
        {
            return m_ChannelAddressing.GetSubChannelOfQualifierBitAddress(qualifierAddress);
        }

        public uint QualifierBitStartAddress
        {
            get
            {
                return m_ChannelAddressing.QualifierBitStartAddress;
            }
        }

        public uint QualifierBitLength
        {
            get
            {
                return m_ChannelAddressing.QualifierBitLength;
            }
        }

        public uint QualifierCount
        {
            get
            {
                return m_ChannelAddressing.QualifierCount;
            }
        }

        public bool IsInQualifierRange(uint bitAddress)
        {
            return m_ChannelAddressing.IsInQualifierRange(bitAddress);
        }

        public bool IsInValueRange(uint bitAddress)
        {
            return m_ChannelAddressing.IsInValueRange(bitAddress);
        }

        public uint BitStartAddress
        {
            get
            {
                return m_ChannelAddressing.BitStartAddress;
            }
        }

        /// <summary>
        /// The sub-channel members pass through to the sub-channel extension.
        /// </summary>
        public byte SubChannelOfBitAddress(uint bitAddress)
        {
            return m_SubChannels.SubChannelOfBitAddress(bitAddress);
        }

        public bool AllSubChannelsAreActivated
        {
            get
            {
                return m_SubChannels.AllSubChannelsAreActivated;
            }
        }

        public bool AnySubChannelsIsActivated
        {
            get
            {
                return m_SubChannels.AnySubChannelsIsActivated;
            }
        }

        public bool SubChannelIsActivated(uint subchannel)
        {
            return m_SubChannels.SubChannelIsActivated(subchannel);
        }

        public bool SubChannelOfBitAddressIsActivated(uint bitAddress)
        {
            return m_SubChannels.SubChannelOfBitAddressIsActivated(bitAddress);
        }

        public uint SubChannelCount
        {
            get
            {
                return m_SubChannels.SubChannelCount;
            }
        }

        /// <summary>
        /// Data type and direction come from the channel-type extension.
        /// </summary>
        public ProfisafeDataType DataType
        {
            get
            {
                return m_ChannelType.DataType;
            }
        }

        public bool IsInput
        {
            get
            {
                return m_ChannelType.IsInput;
            }
        }

        public bool IsOutput
        {
            get
            {
                return m_ChannelType.IsOutput;
            }
        }
    }
}
