/*
 * Holds the access information for one failsafe address key. It stores an access type, a channel
 * number and bit start address, a channel qualifier flag, a module id and bit start address, a
 * direction, a data type and a qualifier access flag. The internal constructor requires the key
 * and the module id, takes the other values unchecked, and the getters return them unchanged.
 * Accept dispatches the object as this concrete access type.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "PlainAccessTypeInformation")]
    public class PlainAccessTypeInformationStorage : PlainAccessTypeStorageBase
    {
        /// <summary>
        /// Key is declared as the abstract address base type, so reading a concrete address here
        /// depends on known-type information for that base.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Key")]
        private readonly PlainFailsafeAddressStorageBase m_Key;

        [System.Runtime.Serialization.DataMember(Name = "AccessType")]
        private readonly Siemens.Welrator.Safety.Interface.TreeBuilder.AccessType m_AccessType;

        [System.Runtime.Serialization.DataMember(Name = "ChannelNumber")]
        private readonly uint m_ChannelNumber;

        /// <summary>
        /// Both bit start addresses are unsigned, so a negative address cannot be stored. No
        /// relation between the channel and module addresses is checked.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "ChannelBitStartAddress")]
        private readonly uint m_ChannelBitStartAddress;

        [System.Runtime.Serialization.DataMember(Name = "ChannelHasQualifiers")]
        private readonly bool m_ChannelHasQualifiers;

        [System.Runtime.Serialization.DataMember(Name = "ModuleId")]
        private readonly string m_ModuleId;

        [System.Runtime.Serialization.DataMember(Name = "ModuleBitStartAddress")]
        private readonly uint m_ModuleBitStartAddress;

        /// <summary>
        /// This field and the next are fully qualified because their enum types come from other
        /// namespaces than this one.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "Direction")]
        private readonly Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction m_Direction;

        [System.Runtime.Serialization.DataMember(Name = "DataType")]
        private readonly Siemens.Welrator.Safety.Interface.FOM.ProfisafeDataType m_DataType;

        [System.Runtime.Serialization.DataMember(Name = "QualifierAccess")]
        private readonly bool m_QualifierAccess;

        public PlainFailsafeAddressStorageBase Key {
            get {
                return this.m_Key;
            }
        }

        public Siemens.Welrator.Safety.Interface.TreeBuilder.AccessType AccessType {
            get {
                return this.m_AccessType;
            }
        }

        public uint ChannelNumber {
            get {
                return this.m_ChannelNumber;
            }
        }

        public uint ChannelBitStartAddress {
            get {
                return this.m_ChannelBitStartAddress;
            }
        }

        public bool ChannelHasQualifiers {
            get {
                return this.m_ChannelHasQualifiers;
            }
        }

        public string ModuleId {
            get {
                return this.m_ModuleId;
            }
        }

        public uint ModuleBitStartAddress {
            get {
                return this.m_ModuleBitStartAddress;
            }
        }

        public Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction Direction {
            get {
                return this.m_Direction;
            }
        }

        public Siemens.Welrator.Safety.Interface.FOM.ProfisafeDataType DataType {
            get {
                return this.m_DataType;
            }
        }

        public bool QualifierAccess {
            get {
                return this.m_QualifierAccess;
            }
        }

        /// <summary>
        /// key is checked before moduleid, so if both are null the exception names key. Any module
        /// id text and any channel or address value are accepted.
        /// </summary>
        internal PlainAccessTypeInformationStorage(PlainFailsafeAddressStorageBase key, Siemens.Welrator.Safety.Interface.TreeBuilder.AccessType accesstype, uint channelnumber, uint channelbitstartaddress, bool channelhasqualifiers, string moduleid, uint modulebitstartaddress, Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction direction, Siemens.Welrator.Safety.Interface.FOM.ProfisafeDataType datatype, bool qualifieraccess) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            if (moduleid == null) {
                throw new ArgumentNullException("moduleid");
            }
            this.m_Key = key;
            this.m_AccessType = accesstype;
            this.m_ChannelNumber = channelnumber;
            this.m_ChannelBitStartAddress = channelbitstartaddress;
            this.m_ChannelHasQualifiers = channelhasqualifiers;
            this.m_ModuleId = moduleid;
            this.m_ModuleBitStartAddress = modulebitstartaddress;
            this.m_Direction = direction;
            this.m_DataType = datatype;
            this.m_QualifierAccess = qualifieraccess;
        }

        public override TOut Accept<TIn, TOut>(IPlainAccessTypeDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null) {
                throw new ArgumentNullException("dispatcher");
            }

            // Visits through IPlainAccessTypeDispatcher and returns that overload's result for
            // this information type.
            return dispatcher.Visit(this, data);
        }
    }
}
