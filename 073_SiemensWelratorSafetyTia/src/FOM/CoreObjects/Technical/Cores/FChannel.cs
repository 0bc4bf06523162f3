using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Model;
using System;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory;

using IFChannel = Siemens.Welrator.Safety.Interface.FOM.IFChannel;
using IFSubChannels = Siemens.Welrator.Safety.Interface.FOM.IFSubChannels;
using IFModule = Siemens.Welrator.Safety.Interface.FOM.IFModule;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// Failsafe I/O channel. Addressing, subchannel and channel-type queries are passed on to
    /// extension objects that are created once in the constructor and never replaced.
    /// </summary>
    internal class FChannel : FailsafeObjectBase, IFChannelCore
    {
        #region Fields

        private readonly Siemens.Welrator.Safety.Interface.FOM.IFChannelAddressing m_ChannelAddressing;
        private readonly Siemens.Welrator.Safety.Interface.FOM.IFSubChannels m_SubChannels;
        private readonly Siemens.Welrator.Safety.Interface.FOM.IFChannelType m_ChannelType;
        private IFModule m_FModule;
        #endregion

        #region Constructors

        public FChannel(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IFChannelExtensionFactory fChannelExtensionFactory) : base(coreObject, failsafeObjectFactory)
        {
            // The factory is checked before use because all three extension objects come from it.
            if (fChannelExtensionFactory == null)
            {
                throw new ArgumentNullException(nameof(fChannelExtensionFactory));
            }
            // The extensions receive this channel while it is still being constructed, before the
            // constructor has finished.
            m_ChannelAddressing = fChannelExtensionFactory.CreateChannelAddressing(this);
            m_SubChannels = fChannelExtensionFactory.CreateSubChannels(this);
            m_ChannelType = fChannelExtensionFactory.CreateChannelType(this);
        }
        #endregion

        #region Methods

        #endregion

        #region Properties

        #region IFChannelAddressing
        /// <summary>
        /// The bit length of the channel. 
        /// </summary>
        public uint BitLength => m_ChannelAddressing.BitLength;

        /// <summary>
        /// Gets the subchannel number for the specified qualifier bit address.
        /// </summary>
        /// <param name="qualifierAddress">The qualifier bit address.</param>
        /// <returns>The subchannel number</returns>
        public byte GetSubChannelOfQualifierBitAddress(uint qualifierAddress) => m_ChannelAddressing.GetSubChannelOfQualifierBitAddress(qualifierAddress);

        /// <summary>
        /// The start address of the qualifier access.
        /// </summary>
        public uint QualifierBitStartAddress => m_ChannelAddressing.QualifierBitStartAddress;

        /// <summary>
        /// The length of the complete qualifier access.
        /// </summary>
        public uint QualifierBitLength => m_ChannelAddressing.QualifierBitLength;

        /// <summary>
        /// Number of qualifiers.
        /// </summary>
        public uint QualifierCount => m_ChannelAddressing.QualifierCount;

        /// <summary>
        /// Determines whether the specified bit address is in the qualifier range.
        /// </summary>
        /// <param name="bitAddress">The bit address.</param>
        /// <returns>True or false</returns>
        public bool IsInQualifierRange(uint bitAddress) => m_ChannelAddressing.IsInQualifierRange(bitAddress);

        /// <summary>
        /// Determines whether the specified bit address is in the channel value address range.
        /// </summary>
        /// <param name="bitAddress">The bit address.</param>
        /// <returns>True or false</returns>
        public bool IsInValueRange(uint bitAddress) => m_ChannelAddressing.IsInValueRange(bitAddress);

        /// <summary>
        /// The start address of the channel value in proportional memory.
        /// </summary>
        public uint BitStartAddress => m_ChannelAddressing.BitStartAddress;
        #endregion

        #region IFChannelCore
        /// <summary>
        /// The channel number.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Throws exception if it is not valid.</exception>
        public uint ChannelNumber
        {
            get
            {
                // Throws when the channel object is not valid. The number is read from the channel
                // info attribute set on each call.
                CheckForIsValid();
                return Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions.GetAttributeSet<IFChannelInfo>(CoreObject).ChannelNumber;
            }
        }
        #endregion

        #region IFSubChannels
        /// <summary>
        /// A value which indicates the count of subchannels of this failsafe digital channel. 
        /// Only valid if <c>IsSubChannelMode()</c> is true.
        /// </summary>
        public uint SubChannelCount => m_SubChannels.SubChannelCount;

        /// <summary>
        /// Gets a value which indicates the subchannel of the specified bitaddress. Only valid if <c>IsSubChannelMode()</c> is true.
        /// </summary>
        /// <param name="bitAddress">The bit address.</param>
        /// <returns>
        /// The subchannel index.
        /// </returns>
        public byte SubChannelOfBitAddress(uint bitAddress) => m_SubChannels.SubChannelOfBitAddress(bitAddress);

        /// <summary>
        /// A value which indicates whether all the subchannels are activated. Only valid if <c>IsSubChannelMode()</c> is true.
        /// </summary>
        public bool AllSubChannelsAreActivated => m_SubChannels.AllSubChannelsAreActivated;

        /// <summary>
        /// A value which indicates whether at least one of the subchannels are activated. Only valid if <c>IsSubChannelMode()</c> is true.
        /// </summary>
        public bool AnySubChannelsIsActivated => m_SubChannels.AnySubChannelsIsActivated;

        /// <summary>
        /// Determines whether the specified subchannel is activated. Only valid if <c>IsSubChannelMode()</c> is true.
        /// </summary>
        /// <param name="subchannel">The subchannel.</param>
        /// <returns>
        /// True or false
        /// </returns>
        public bool SubChannelIsActivated(uint subchannel) => m_SubChannels.SubChannelIsActivated(subchannel);

        /// <summary>
        /// Determines whether the subchannel of the specified bitaddress is activated. Only valid if <c>IsSubChannelMode()</c> is true.
        /// </summary>
        /// <param name="bitAddress">The bit address.</param>
        /// <returns>True or false</returns>
        public bool SubChannelOfBitAddressIsActivated(uint bitAddress) => m_SubChannels.SubChannelOfBitAddressIsActivated(bitAddress);
        #endregion

        #region IFChannelType
        /// <summary>
        /// The type of the channel.
        /// </summary>
        public ProfisafeDataType DataType => m_ChannelType.DataType;

        /// <summary>
        /// A input channel of a F_DI.
        /// </summary>
        public bool IsInput => m_ChannelType.IsInput;

        /// <summary>
        /// A output channel of a F_DQ.
        /// </summary>
        public bool IsOutput => m_ChannelType.IsOutput;

        /// <summary>
        /// Singleton module instance.
        /// </summary>
        public IFModule FModule
        {
            get
            {
                CheckForIsValid();
                // The module is resolved once and then cached. Later calls do not re-check whether
                // the module has been deleted in the meantime; only the channel itself is
                // validated.
                if (m_FModule == null)
                {
                    var iCoreObject = GetModule();
                    if (CheckIfModuleIsValid(iCoreObject))
                    {
                        m_FModule = FailsafeObjectFactory.Create<IFModule>(iCoreObject);
                    }
                    else
                    {
                        // Callers are expected to check HasFModule first. A module that is being
                        // deleted, already deleted, or invalid makes this getter throw.
                        throw new InvalidOperationException($"The channel {ToString()} has no valid modules. Please ask HasFModule property first.");
                    }
                }
                return m_FModule;
            }
        }
        #endregion

        /// <summary>
        /// This goes through FModule, so it throws in the same cases when the channel has no valid
        /// module.
        /// </summary>
        public IFCpu FCpu { get => FModule.FCpu; }

        #region IFChannelCore
        public ICoverChannel GetDriverConceptChannel() =>
            FailsafeObjectFactory.Create<ICoverChannel>(this);
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// A module that is still being deleted is rejected, even if it still reports itself as
        /// valid.
        /// </summary>
        private bool CheckIfModuleIsValid(ICoreObject fModule) => !fModule.IsDeleting && !fModule.IsDeleted && fModule.IsValid;

        /// <summary>
        /// The module is found in two link steps: from the channel info to the module info, then
        /// from the module info to its device item data.
        /// </summary>
        private ICoreObject GetModule() => CoreObject.GetLinkedObject(FChannelInfo.FChannelInfoToFModuleInfo).GetLinkedObject(FModuleInfo.FModuleInfoToDeviceItemData);

        #endregion
    }
}
