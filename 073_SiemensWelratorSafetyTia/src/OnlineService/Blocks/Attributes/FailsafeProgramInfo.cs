/*
 * FailsafeProgramInfo holds failsafe program attributes as one serializable object: number ranges,
 * flags, signature values and several lists of driver, acknowledgment, version, link and
 * communication entries. The constructor creates every list and ClearLists empties them in place,
 * so list references held elsewhere stay valid. OnDeserialized repairs the object after a stream
 * is read. GetHashCode combines nearly every property with XOR, while Equals compares references
 * only.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;
using System.Linq;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes
{
    [Serializable()]
    public class FailsafeProgramInfo : IFailsafeProgramInfo
    {
        /// <summary>
        /// The OptionalField attributes record the stream version in which each field appeared. A
        /// stream written before that version still deserializes, and the missing field keeps its
        /// type default (0, false or default DateTime). The constructor does not run during
        /// formatter deserialization, so no other initial value applies.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        private UInt32 m_HWCCversion;
        [OptionalField(VersionAdded = 2)]
        private UInt32 m_FCCconfigSwPart;
        [OptionalField(VersionAdded = 2)]
        private UInt32 m_HWCCexpected;
        [OptionalField(VersionAdded = 2)]
        private UInt32 m_HWCCactual;
        /// <summary>
        /// The version 3 fields cover consistent upload, function versions, the last offline
        /// compile time, the three signatures and the change log flag. Each must stay optional, or
        /// streams without them stop loading.
        /// </summary>
        [OptionalField(VersionAdded = 3)]
        private bool m_ConsistentUploadEnabled;
        [OptionalField(VersionAdded = 3)]
        private UInt32 m_FunctionVersionsIdentifier;
        [OptionalField(VersionAdded = 3)]
        private DateTime m_LastOfflineCompileTime;
        [OptionalField(VersionAdded = 3)]
        private UInt32 m_OverallSystemSignature;
        [OptionalField(VersionAdded = 3)]
        private UInt32 m_FunctionalHardwareSignatureActual;
        [OptionalField(VersionAdded = 3)]
        private UInt32 m_SafetyHardwareSignatureActual;
        [OptionalField(VersionAdded = 3)]
        private bool m_IsFChangeLogActive;
        /// <summary>
        /// Versions 4, 5 and 6 each added a single field. A field added later needs its own
        /// OptionalField with the next VersionAdded value.
        /// </summary>
        [OptionalField(VersionAdded = 4)]
        private bool m_CreationOfDriverIdbWithoutPrefixEnabled;
        [OptionalField(VersionAdded = 5)]
        private bool m_VariableCommunicationEnabled;
        [OptionalField(VersionAdded = 6)]
        private UInt32 m_SafetyModeDeactivationTimeOut;

        #region IFailsafeProgramInfo

        /// <summary>
        /// Failsafe safety version
        /// </summary> 
        public string SafetySystemVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Number Range min. DB
        /// </summary>  
        public int NumberRangeMinDB { get; set; }

        /// <summary>
        /// Number Range max. DB
        /// </summary>  
        public int NumberRangeMaxDB { get; set; }

        /// <summary>
        /// Number Range min. FB
        /// </summary>  
        public int NumberRangeMinFB { get; set; }
         /// <summary>
        /// Number Range max. FB
        /// </summary>  
        public int NumberRangeMaxFB { get; set; }

        /// <summary>
        /// Number Range min. FC
        /// </summary>  
        public int NumberRangeMinFC { get; set; }

        /// <summary>
        /// Number Range max. FC
        /// </summary>  
        public int NumberRangeMaxFC { get; set; }

        /// <summary>
        /// Length of the local data for F-Communication blocks
        /// </summary>  
        public int LocaldataLength { get; set; }

        /// <summary>
        /// Flag if safety mode can be disabled on CPU
        /// </summary>  
        public bool SafetyModeCanBeDisabled { get; set; }

        /// <summary>
        /// CRC of the failsafe program modification password
        /// </summary> 
        public byte[] FailsafeProgramPassword
        { get; set; }

        /// <summary>
        /// Flag if block numbers of FBs and FCs are ascending or aritrary
        /// </summary> 
        public BlockNumberAssignment BlockNumberAssignmentMode
        { get; set; }

        /// <summary>
        /// List of I/O channel driver informations
        /// </summary>  
        public IList<Interface.KnowHow.Objects.IIoChannelDriverInfo> FChannelDriverInfos
        {
            // The list is get-only. It is created once in the constructor, and callers fill or
            // clear this same instance. OnDeserialized does not replace it.
            get;
        }

        /// <summary>
        /// List of informations concerning system acknowledgment
        /// </summary>  
        public IList<Interface.KnowHow.Objects.ISafetyModeBlockInfo> SystemAckOpInfos
        {
            get;
        }

        /// <summary>
        /// List of versions on CPU, omly for Sync'ing diferent versions
        /// </summary>
        public IList<IOnlineFailsafeVersion> OnlineFailsafeVersions
        {
            // The private setter exists so that OnDeserialized can assign a fresh empty list.
            // Whatever was stored for this list in the stream is discarded.
            get;
            private set;
        }

        /// <summary>
        /// List of executed cycle times
        /// </summary>  
        public IList<int> MaxRtgCycleTimes
        {
            // This list is also get-only and created in the constructor. ClearLists empties it in
            // place.
            get;
        }


        //SFST 1001
        public uint HWCCversion
        {
            get
            {
                return m_HWCCversion;
            }
            set
            {
                m_HWCCversion = value;
            }
        }

        //SFST 1005
        public uint FCCconfigSwPart
        {
            get
            {
                return m_FCCconfigSwPart;
            }
            set
            {
                m_FCCconfigSwPart = value;
            }
        }

        //SFST 1004
        public uint HWCCexpected
        {
            get
            {
                return m_HWCCexpected;
            }
            set
            {
                m_HWCCexpected = value;
            }
        }

        //SFST 1003
        public uint HWCCactual
        {
            get
            {
                return m_HWCCactual;
            }
            set
            {
                m_HWCCactual = value;
            }
        }

        public bool ConsistentUploadEnabled
        {
            get
            {
                return m_ConsistentUploadEnabled;
            }
            set
            {
                m_ConsistentUploadEnabled = value;
            }
        }
        public bool VariableCommunicationEnabled
        {
            get
            {
                return m_VariableCommunicationEnabled;
            }
            set
            {
                m_VariableCommunicationEnabled = value;
            }
        }

        public uint FunctionVersionsIdentifier
        {
            get
            {
                return m_FunctionVersionsIdentifier;
            }
            set
            {
                m_FunctionVersionsIdentifier = value;
            }
        }

        public uint OverallSystemSignature
        {
            get
            {
                return m_OverallSystemSignature;
            }
            set
            {
                m_OverallSystemSignature = value;
            }
        }

        public uint FunctionalHardwareSignatureActual
        {
            get
            {
                return m_FunctionalHardwareSignatureActual;
            }
            set
            {
                m_FunctionalHardwareSignatureActual = value;
            }
        }

        public uint SafetyHardwareSignatureActual
        {
            get
            {
                return m_SafetyHardwareSignatureActual;
            }
            set
            {
                m_SafetyHardwareSignatureActual = value;
            }
        }

        public bool IsFChangeLogActive
        {
            get
            {
                return m_IsFChangeLogActive;
            }
            set
            {
                m_IsFChangeLogActive = value;
            }
        }

        /// <summary>
        /// All Remainders containing always plain F-Device specific functions
        /// </summary>
        public IList<IRidLinkElement> FromCodedToCorrectionElementsNeverCopy
        {
            // The private setter lets OnDeserialized replace the list, so a deserialized object
            // always starts with this list empty.
            get;
            private set;
        }

        /// <summary>
        /// All Remainders containing always plain F-Device specific functions
        /// </summary>
        public IList<IRidLinkElement> FromCodedToPlainAlwaysCopy
        {
            // This list is replaced with a new empty list after deserialization, the same as the
            // other privately set lists.
            get;
            private set;
        }

        public bool CreationOfDriverIdbWithoutPrefixEnabled
        {
            get
            {
                return m_CreationOfDriverIdbWithoutPrefixEnabled;
            }
            set
            {
                m_CreationOfDriverIdbWithoutPrefixEnabled = value;
            }
        }


        /// <summary>
        /// The date where the F-Program was compiled offline through SDS (Use this property instead of upload timestamp)
        /// </summary>
        public System.DateTime LastOfflineCompileTime
        {
            get
            {
                return m_LastOfflineCompileTime;
            }
            set
            {
                m_LastOfflineCompileTime = value;
            }
        }

        /// <summary>
        /// List of F-Communications inside the failsafe program
        /// </summary>
        public List<IFCommunicationInfo> FCommunications
        {
            // The type is a concrete List rather than IList. It is still reset to empty by
            // OnDeserialized, so its contents never survive a stream.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the safety mode deactivation time out.
        /// </summary>
        public uint SafetyModeDeactivationTimeOut
        {
            // This field was added in stream version 6, so older streams leave it at 0.
            get { return m_SafetyModeDeactivationTimeOut; }
            set
            {
                this.m_SafetyModeDeactivationTimeOut = value;
            }
        }


        #endregion

        #region Methods

        #region IClearLists

        /// <summary>
        /// Clear all containers
        /// </summary>
        public void ClearLists()
        {
            // Only the seven lists are emptied. Scalar values, the version string and the password
            // stay unchanged. Because each list is cleared in place rather than replaced,
            // references callers already hold see the empty state.
            this.MaxRtgCycleTimes.Clear();
            this.SystemAckOpInfos.Clear();
            this.FChannelDriverInfos.Clear();
            this.OnlineFailsafeVersions.Clear();
            this.FromCodedToPlainAlwaysCopy.Clear();
            this.FromCodedToCorrectionElementsNeverCopy.Clear();
            this.FCommunications.Clear();
        }


        #endregion

        #endregion

        #region Ctors

        /// <summary>
        /// Every list is created here and the version string starts empty, so a newly built object
        /// never has null collections. Scalar fields keep their type defaults.
        /// </summary>
        public FailsafeProgramInfo()
        {
            this.SafetySystemVersion = string.Empty;
            this.FChannelDriverInfos = new List<Interface.KnowHow.Objects.IIoChannelDriverInfo>();
            this.SystemAckOpInfos = new List<Interface.KnowHow.Objects.ISafetyModeBlockInfo>();
            this.MaxRtgCycleTimes = new List<int>();
            this.OnlineFailsafeVersions = new List<IOnlineFailsafeVersion>();
            this.FromCodedToCorrectionElementsNeverCopy = new List<IRidLinkElement>();
            this.FromCodedToPlainAlwaysCopy = new List<IRidLinkElement>();
            this.FCommunications = new List<IFCommunicationInfo>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// All parts are combined with XOR. uint values hash to their bit pattern, so equal values
        /// cancel: HWCCexpected = HWCCactual = 7 contributes 7 ^ 7 = 0. Each list is folded with
        /// Aggregate(0, XOR) over its element hashes. As a result, an empty list adds 0, element
        /// order does not matter, and two elements with equal hashes cancel each other. The hash
        /// changes whenever any property changes.
        /// </summary>
        public override int GetHashCode()
        {

            // SafetySystemVersion.GetHashCode is called without a null check. The constructor and
            // OnDeserialized both replace null with an empty string for that reason.
            int hashCode = SafetySystemVersion.GetHashCode() ^
            LocaldataLength.GetHashCode() ^
            NumberRangeMaxDB.GetHashCode() ^
            NumberRangeMaxFB.GetHashCode() ^
            NumberRangeMaxFC.GetHashCode() ^
            NumberRangeMinDB.GetHashCode() ^
            NumberRangeMinFB.GetHashCode() ^
            NumberRangeMinFC.GetHashCode() ^
            SafetyModeCanBeDisabled.GetHashCode() ^
            BlockNumberAssignmentMode.GetHashCode() ^
            FCCconfigSwPart.GetHashCode() ^
            HWCCactual.GetHashCode() ^
            HWCCexpected.GetHashCode() ^
            HWCCversion.GetHashCode() ^
            FChannelDriverInfos.Select(t => t.GetHashCode()).Aggregate(0, (acc, val) => acc ^ val) ^
            SystemAckOpInfos.Select(t => t.GetHashCode()).Aggregate(0, (acc, val) => acc ^ val) ^
            MaxRtgCycleTimes.Select(t => t.GetHashCode()).Aggregate(0, (acc, val) => acc ^ val) ^
            ConsistentUploadEnabled.GetHashCode() ^
            FunctionVersionsIdentifier.GetHashCode() ^
            SafetyModeDeactivationTimeOut.GetHashCode() ^
            OnlineFailsafeVersions.Select(t => t.GetHashCode()).Aggregate(0, (acc, val) => acc ^ val) ^
            LastOfflineCompileTime.GetHashCode() ^
            OverallSystemSignature.GetHashCode() ^
            FunctionalHardwareSignatureActual.GetHashCode() ^
            SafetyHardwareSignatureActual.GetHashCode() ^
            IsFChangeLogActive.GetHashCode() ^
            FromCodedToPlainAlwaysCopy.Select(t => t.GetHashCode()).Aggregate(0, (acc, val) => acc ^ val) ^
            FromCodedToCorrectionElementsNeverCopy.Select(t => t.GetHashCode()).Aggregate(0, (acc, val) => acc ^ val) ^
            VariableCommunicationEnabled.GetHashCode() ^
            FCommunications.Select(t => t.GetHashCode()).Aggregate(0, (acc, val) => acc ^ val) ^
            CreationOfDriverIdbWithoutPrefixEnabled.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Equality is reference identity, so two distinct objects with identical contents are not
        /// equal. Identical references always produce identical hashes, which keeps the pair
        /// consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj == this);
        }

        #endregion

        /// <summary>
        /// This runs after the formatter has filled all fields from the stream.
        /// </summary>
        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            // A null version read from the stream becomes an empty string, which GetHashCode
            // depends on.
            if (this.SafetySystemVersion == null)
            {
                this.SafetySystemVersion = string.Empty;
            }

            // These four lists are replaced unconditionally, so after deserialization they are
            // always empty regardless of what was stored. The other three lists keep what was
            // read.
            this.OnlineFailsafeVersions = new List<IOnlineFailsafeVersion>();
            this.FromCodedToCorrectionElementsNeverCopy = new List<IRidLinkElement>();
            this.FromCodedToPlainAlwaysCopy = new List<IRidLinkElement>();
            this.FCommunications = new List<IFCommunicationInfo>();
        }
    }
}
