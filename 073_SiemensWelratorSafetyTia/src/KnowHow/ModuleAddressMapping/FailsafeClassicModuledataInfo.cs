/*
 * Wraps a failsafe module-info core object and exposes its module parameters, such as addresses,
 * channel counts, masks and CRCs, through one interface. A local field stands behind most values,
 * so the object also works when no core object is bound. The constructor or Create binds the
 * IFModuleInfo and IFIODataStructure attribute sets through GetAttributeSets; after that, getters
 * read those sets and setters write both the set and the local field. Read and SetOnlineValues
 * fill the values in a fixed order from a block interface or an online value list. From these
 * values the class finds channels by address, computes the structure CRC that CheckCRC7 compares,
 * and builds the delta and full signatures that AddFSignature stores on a linked signature object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Module;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Online.Model;
using ObjectFrame = Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// This class extends a given FailsafeModuleInfo object with information
    /// about addresses in the process image
    /// </summary>
    class FailsafeClassicModuledataInfo : IFailsafeModuledataInfo
    {
        #region Private fields
        /// <summary>
        /// Bound module-info attribute set. It is null after the mockup constructor and for core
        /// objects of the two target-data types; then every module-level property falls back to its
        /// local field.
        /// </summary>
        private IFModuleInfo m_ModuleInfo;
        /// <summary>
        /// Bound data-structure attribute set holding channel counts, byte lengths and the
        /// structure CRC. When it is null, the channel-level properties use their local fields
        /// instead.
        /// </summary>
        private IFIODataStructure m_DataStructure;

        /// <summary>
        /// Returned unchanged by VbgInfo; nothing else reads it.
        /// </summary>
        private const int VbgInfoConstant = 20;
        #region Constants for Interfacevariables
        /// <summary>
        /// These names serve two roles. GetSignatureString switches on them to choose the value it
        /// appends, and CalculateSignatures checks that every attribute name on the module-info set
        /// appears among them. Renaming one therefore changes both the signature text and that
        /// check.
        /// </summary>
        public const string AttrModuleId = "ModuleId";
        private const string AttrModuleType = "ModuleType";
        private const string AttrLogicalAdr = "LogicalAdr";
        private const string AttrIDBNr = "IDBNr";
        private const string AttrFParVersionMode = "FParVersionMode";
        private const string AttrMonitoringTime = "MonitoringTime";
        private const string AttrModuleCRC = "ModuleCRC";
        private const string AttrChannelPassivation = "ChannelPassivation";
        private const string AttrChannelMaskIn = "ChannelMaskIn";
        private const string AttrChannelMaskOut = "ChannelMaskOut";
        private const string AttrUsesOperatorAck = "UsesOperatorAck";

        // Extension Attributes
        private const string AttrAutomaticNumber = "AutomaticNumber";
        /// <summary>
        /// Extension attribute names are not part of either signature string. They only widen the
        /// list of names that CalculateSignatures accepts on the attribute set.
        /// </summary>
        private const string AttrChannelPassivationSupported = "ChannelPassivationSupported";
        /// <summary>
        /// Used only as the text prefix of the structure CRC part of the full signature. It is not
        /// among the names CalculateSignatures accepts on the attribute set.
        /// </summary>
        private const string AttrFIOStructureDescCRC = "FIOStructureDescCRC";
        private const string AttrInputBaseAddress = "InputBaseAddress";
        private const string AttrOutputBaseAddress = "OutputBaseAddress";
        private const string AttrStoredNameStorage = "StoredNameStorage";
        #endregion
        #region Fields for Onlinevalues
        /// <summary>
        /// Local fallback values, read only while the matching attribute set is not bound. While a
        /// set is bound, setters still copy into these fields but getters ignore them.
        /// </summary>
        private bool m_AutomaticNumber = false;
        private int m_CountByteCompositeIn = 0;
        private int m_CountByteCompositeOut = 0;
        private int m_DataStructureVersion = 0;
        private UInt32 m_FIOStructureDescCRC = 0;
        private int m_FParVersionMode = 0;
        private int m_ModuleCRC = 0;

        private string m_ModuleId;

        /// <summary>
        /// Base offset set through ChanneldriverDatablockOffset, which also copies it into each of
        /// the twelve per-channel-type offsets below.
        /// </summary>
        private int m_CodedDrvValOffset;
        private int m_CodedDrvValPVBoolInOffset;
        private int m_CodedDrvValPVDIntInOffset;
        private int m_CodedDrvValPVIntInOffset;
        private int m_CodedDrvValPVBoolOutOffset;
        private int m_CodedDrvValPVDIntOutOffset;
        private int m_CodedDrvValPVIntOutOffset;
        private int m_CodedDrvValQBADBoolInOffset;
        private int m_CodedDrvValQBADDIntInOffset;
        private int m_CodedDrvValQBADIntInOffset;
        private int m_CodedDrvValQBADBoolOutOffset;
        private int m_CodedDrvValQBADDIntOutOffset;
        private int m_CodedDrvValQBADIntOutOffset;

        /// <summary>
        /// m_ObjType is filled only by Read and SetOnlineValues, and it is the value pushed into
        /// the bound module info's ModuleType. m_ModuleType is the detached fallback for ModuleType
        /// itself.
        /// </summary>
        private int m_ModuleType = 0;
        private int m_ObjType = 0;
        /// <summary>
        /// Detached fallback for ModuleSignature. It is kept apart from m_ModuleCRC, even though a
        /// bound ModuleSignature reads and writes ModuleCRC.
        /// </summary>
        private int m_ModuleSignature = 0;


        #endregion
        #region FModulInfo

        /// <summary>
        /// Channel and byte counts per data type and direction. They are the fallbacks for both the
        /// Count and Anz property families, which map to the same data-structure members when
        /// bound.
        /// </summary>
        private int m_AnzChRealIn = 0;
        private int m_AnzChBoolIn = 0;
        private int m_AnzBoolByteIn = 0;
        private int m_AnzChIntIn = 0;
        private int m_AnzChDIntIn = 0;
        private int m_AnzChRealOut = 0;
        private int m_AnzChBoolOut = 0;
        private int m_AnzBoolByteOut = 0;
        private int m_AnzChIntOut = 0;
        private int m_AnzChDIntOut = 0;
        /// <summary>
        /// Total byte lengths per direction. LengthByte...WithFailsafe and AnzByte...WithProfisafe
        /// both read and write these.
        /// </summary>
        private int m_LengthByteInWithFailsafe = 0;
        private int m_LengthByteOutWithFailsafe = 0;
        private int m_LogAdr;
        private int m_IdbNr;


        private bool m_UsesOperatorAck;
        private int m_ChannelMaskIn;
        private int m_ChannelMaskOut;
        /// <summary>
        /// Fallback for CountByteBoolIn1v1 and CountBoolByteIn1v1. AnzBoolByteIn uses
        /// m_AnzBoolByteIn instead, so the names only agree while the data structure is bound.
        /// </summary>
        private int m_CountBoolByteIn1v1 = 0;
        /// <summary>
        /// Fallback for FParVersion2. A bound object derives that flag from FParVersionMode
        /// instead.
        /// </summary>
        private bool m_UsesFParVersionMode1;
        private int m_UsesChannelPassivation;
        private int m_MonitoringTime;

        #endregion
        #region S7ControllerTargetData
        private int m_ChannelPassivationSupported;
        private int m_CountByteU8U8In = 0;
        private int m_CountByteU8U8Out = 0;
        /// <summary>
        /// Device item data linked from the module info at binding time; FailsafeModule wraps it on
        /// demand.
        /// </summary>
        private ICoreObject m_LinkedModule;
        #endregion
        /// <summary>
        /// Factory kept from construction and used to wrap the linked module as IFModule.
        /// </summary>
        private IFailsafeObjectFactory FailsafeObjectFactory { get; }
        #endregion

        #region Constructors
        /// <summary>
        /// Both arguments are required. The core object must be one of three accepted types, or
        /// construction throws. Only an FModuleInfo object binds attribute sets, so the two
        /// target-data types yield an object that runs on local fields alone.
        /// </summary>
        internal FailsafeClassicModuledataInfo(IFailsafeObjectFactory failsafeObjectFactory, ICoreObject coreObject)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            FailsafeObjectFactory = failsafeObjectFactory;

            // The type check runs first, so an unsupported object throws InvalidOperationException
            // before any attribute set is read.
            this.CheckForValidType(coreObject);
            if (coreObject.IsTypeOf(typeof(FModuleInfo)))
            {
                this.GetAttributeSets(coreObject);
            }
        }

        /// <summary>
        /// A class constructor to create an object for new failsafe mockup.
        /// </summary>
        /// <param name="failsafeObjectFactory"></param>
        internal FailsafeClassicModuledataInfo(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            // Nothing is bound here. Both attribute sets and the linked module stay null until
            // Create runs, so properties work on local fields and CoreObject returns null.
            FailsafeObjectFactory = failsafeObjectFactory;
        }

        #endregion

        #region properties 

        //Properties to read out extension attributes
        public Automation.ObjectFrame.ICoreObject CoreObject
        {
            // Null while no module-info set is bound, for example after the mockup constructor or
            // for target-data core objects.
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return this.m_ModuleInfo.CoreObject;
                }
                return null;
            }
        }

        /// <summary>
        /// Only resets the bound module-info set. The local fallback fields and the data-structure
        /// set keep their values, and a detached object is left unchanged.
        /// </summary>
        public void ResetToDefaultValues()
        {
            if (m_ModuleInfo != null)
            {
                m_ModuleInfo.ResetToDefaultValues();
            }
        }

        /// <summary>
        /// Module-level properties from here share one pattern: the getter prefers the bound
        /// module-info set, and the setter writes the set when bound and always updates the local
        /// field. The local field is not refreshed from the set, so it only mirrors values written
        /// through this object.
        /// </summary>
        public bool AutomaticNumber
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.AutomaticNumber;
                }
                return m_AutomaticNumber;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.AutomaticNumber = value;
                }
                m_AutomaticNumber = value;
            }
        }

        /// <summary>
        /// Bits of this mask are tested one at a time by IsBitSetInChannelMaskIn; valid bit numbers
        /// are 0 to 31. The mask is also part of the delta signature.
        /// </summary>
        public int ChannelMaskIn
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.ChannelMaskIn;
                }
                return m_ChannelMaskIn;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.ChannelMaskIn = value;
                }
                m_ChannelMaskIn = value;
            }
        }

        public int ChannelMaskOut
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.ChannelMaskOut;
                }
                return m_ChannelMaskOut;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.ChannelMaskOut = value;
                }
                m_ChannelMaskOut = value;
            }
        }

        public int ChannelPassivation
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.ChannelPassivation;
                }
                return m_UsesChannelPassivation;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.ChannelPassivation = value;
                }
                m_UsesChannelPassivation = value;
            }
        }

        public int ChannelPassivationSupported
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.ChannelPassivationSupported;
                }
                return m_ChannelPassivationSupported;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.ChannelPassivationSupported = value;
                }
                m_ChannelPassivationSupported = value;
            }
        }

        /// <summary>
        /// FParVersion2 writes this same member too, but only as 0 or 1.
        /// </summary>
        public int FParVersionMode
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.FParVersionMode;
                }
                return m_FParVersionMode;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.FParVersionMode = value;
                }
                m_FParVersionMode = value;
            }
        }

        public int IDBNr
        {
            get
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.IDBNr;
                }
                return m_IdbNr;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.IDBNr = value;
                }
                m_IdbNr = value;
            }
        }

        /// <summary>
        /// LogicalAdress below reads and writes the same module-info member and the same m_LogAdr
        /// field, so either name reaches the same value. GetStartAddress uses it as the byte part
        /// of both areas.
        /// </summary>
        public int LogicalAdr
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.LogicalAdr;
                }
                return m_LogAdr;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.LogicalAdr = value;
                }
                m_LogAdr = value;
            }
        }

        /// <summary>
        /// When bound, ModuleSignature uses this same module-info member. When detached, the two
        /// keep separate fields.
        /// </summary>
        public int ModuleCRC
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.ModuleCRC;
                }
                return m_ModuleCRC;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.ModuleCRC = value;
                }
                m_ModuleCRC = value;
            }
        }

        /// <summary>
        /// Part of the full signature text, and printed first by ToString.
        /// </summary>
        public string ModuleId
        {
            get
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.ModuleId;
                }
                return m_ModuleId;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.ModuleId = value;
                }
                m_ModuleId = value;
            }
        }

        public int ModuleType
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.ModuleType;
                }
                return m_ModuleType;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.ModuleType = value;
                }
                m_ModuleType = value;
            }
        }

        /// <summary>
        /// Part of the delta signature; FailsafeMonitoringTime reads the same value from the same
        /// sources.
        /// </summary>
        public int MonitoringTime
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.MonitoringTime;
                }
                return m_MonitoringTime;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.MonitoringTime = value;
                }
                m_MonitoringTime = value;
            }
        }

        /// <summary>
        /// Part of the delta signature, where it appears as True or False.
        /// </summary>
        public bool UsesOperatorAck
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.UsesOperatorAck;
                }
                return m_UsesOperatorAck;
            }
            set
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.UsesOperatorAck = value;
                }
                m_UsesOperatorAck = value;

            }
        }

        /// <summary>
        /// Base addresses are not part of this module-info variant. Both accessors of both base
        /// address properties throw NotSupportedException.
        /// </summary>
        public UInt32 InputBaseAddress
        {
            get
            {
                throw new NotSupportedException("Not Supported in Classic Module Infos");
            }
            set
            {
                throw new NotSupportedException("Not Supported in Classic Module Infos");
            }
        }

        public UInt32 OutputBaseAddress
        {
            get
            {
                throw new NotSupportedException("Not Supported in Classic Module Infos");
            }
            set
            {
                throw new NotSupportedException("Not Supported in Classic Module Infos");
            }
        }

        /// <summary>
        /// Plain auto-property: it is not routed to the module-info set and is not part of either
        /// signature.
        /// </summary>
        public string StoredNameStorage { get; set; }

        //Properties to read/write failsafe internal attributes
        public int CountByteBoolIn1v1
        {
            // Channel-level properties from here follow the module-level pattern against the
            // data-structure set: they read from it when bound, write to it when bound, and always
            // write the local field.
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteBoolIn1v1;
                }
                return m_CountBoolByteIn1v1;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteBoolIn1v1 = value;
                }
                m_CountBoolByteIn1v1 = value;
            }
        }

        /// <summary>
        /// Shares m_AnzBoolByteOut with AnzBoolByteOut, so the two names stay in step whether bound
        /// or detached.
        /// </summary>
        public int CountByteBoolOut
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteBoolOut;
                }
                return m_AnzBoolByteOut;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteBoolOut = value;
                }
                m_AnzBoolByteOut = value;
            }
        }

        /// <summary>
        /// CheckForValidChannelStructure rejects any non-zero composite or U8U8 count, yet these
        /// values still enter the CRC value list.
        /// </summary>
        public int CountByteCompositeIn
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteCompositeIn;
                }
                return m_CountByteCompositeIn;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteCompositeIn = value;
                }
                m_CountByteCompositeIn = value;
            }
        }

        public int CountByteCompositeOut
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteCompositeOut;
                }
                return m_CountByteCompositeOut;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteCompositeOut = value;
                }
                m_CountByteCompositeOut = value;
            }
        }

        public int CountByteU8U8In
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteU8U8In;
                }
                return m_CountByteU8U8In;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteU8U8In = value;
                }
                m_CountByteU8U8In = value;
            }
        }

        public int CountByteU8U8Out
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteU8U8Out;
                }
                return m_CountByteU8U8Out;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteU8U8Out = value;
                }
                m_CountByteU8U8Out = value;
            }
        }

        /// <summary>
        /// When detached, this routes through AnzChannelBoolIn and so shares m_AnzChBoolIn. When
        /// bound, both names reach the same data-structure member.
        /// </summary>
        public int CountChannelBoolIn1v1
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelBoolIn1v1;
                }
                return this.AnzChannelBoolIn;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelBoolIn1v1 = value;
                }
                this.AnzChannelBoolIn = value;
            }
        }

        public int CountChannelBoolOut
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelBoolOut;
                }
                return m_AnzChBoolOut;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelBoolOut = value;
                }
                m_AnzChBoolOut = value;
            }
        }

        public int CountChannelDIntIn
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelDIntIn;
                }
                return m_AnzChDIntIn;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelDIntIn = value;
                }
                m_AnzChDIntIn = value;
            }
        }

        public int CountChannelDIntOut
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelDIntOut;
                }
                return m_AnzChDIntOut;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelDIntOut = value;
                }
                m_AnzChDIntOut = value;
            }
        }

        public int CountChannelIntIn
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelIntIn;
                }
                return m_AnzChIntIn;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelIntIn = value;
                }
                m_AnzChIntIn = value;
            }
        }

        public int CountChannelIntOut
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelIntOut;
                }
                return m_AnzChIntOut;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelIntOut = value;
                }
                m_AnzChIntOut = value;
            }
        }

        /// <summary>
        /// Real channels are rejected by CheckForValidChannelStructure, but they still come first
        /// in the GetChannelAtAddr layout and appear in the CRC value list.
        /// </summary>
        public int CountChannelRealIn
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelRealIn;
                }
                return this.m_AnzChRealIn;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelRealIn = value;
                }
                this.m_AnzChRealIn = value;
            }
        }

        public int CountChannelRealOut
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelRealOut;
                }
                return this.m_AnzChRealOut;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelRealOut = value;
                }
                this.m_AnzChRealOut = value;
            }
        }

        /// <summary>
        /// Selects the CRC value layout and routine: 1 or lower uses the 16-bit routine, 2 uses the
        /// 32-bit one, and any other value gives a CRC of 0.
        /// </summary>
        public int DataStructureVersion
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.DataStructureVersion;
                }
                return m_DataStructureVersion;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.DataStructureVersion = value;
                }
                m_DataStructureVersion = value;
            }
        }

        /// <summary>
        /// Exposed as long but kept as a 32-bit unsigned value. The getter casts the bound value to
        /// UInt32, and the setter truncates before storing locally, so setting 0x100000005 on a
        /// detached object reads back as 5. The unconverted long is assigned to the bound set.
        /// </summary>
        public long FIOStructureDescCRC
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return (UInt32)m_DataStructure.FIOStructureDescCRC;
                }
                return m_FIOStructureDescCRC;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.FIOStructureDescCRC = value;
                }
                m_FIOStructureDescCRC = (UInt32)value;
            }
        }

        /// <summary>
        /// Same storage as AnzByteInWithProfisafe. It is the input length that GetEndAddress, the
        /// CRC value list and AnzByteInWithoutFailsafe use.
        /// </summary>
        public int LengthByteInWithFailsafe
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.LengthByteInWithFailsafe; 
                }
                return m_LengthByteInWithFailsafe;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.LengthByteInWithFailsafe = value;
                }
                m_LengthByteInWithFailsafe = value;
            }
        }

        public int LengthByteOutWithFailsafe
        {
            get 
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.LengthByteOutWithFailsafe;
                }
                return m_LengthByteOutWithFailsafe;
            }
            set 
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.LengthByteOutWithFailsafe = value;
                }
                m_LengthByteOutWithFailsafe = value;
            }
        }
        #region Calculated Properties
        /// <summary>
        /// When bound, this is the same member as CountByteBoolIn1v1. When detached, it uses
        /// m_AnzBoolByteIn while CountByteBoolIn1v1 uses m_CountBoolByteIn1v1, so writing one name
        /// and reading the other only gives different results when detached.
        /// </summary>
        public int AnzBoolByteIn
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteBoolIn1v1;
                }
                
                return m_AnzBoolByteIn;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteBoolIn1v1 = value;
                }
                m_AnzBoolByteIn = value;
            }
        }

        public int AnzBoolByteOut
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteBoolOut;
                }
                return m_AnzBoolByteOut;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteBoolOut = value;
                }
                m_AnzBoolByteOut = value;
            }
        }

        /// <summary>
        /// Derived from the total input length by subtracting 5 when the total is at least 17, and
        /// 3 otherwise. For example, 20 gives 15, 17 gives 12 and 8 gives 5. There is no lower
        /// bound, so totals under 3 yield negative numbers.
        /// </summary>
        public int AnzByteInWithoutFailsafe
        {
            get
            {
                int AnzByteIn = this.AnzByteInWithProfisafe;
                if (AnzByteIn >= 17)
                {
                    AnzByteIn -= 5;
                }
                else
                {
                    AnzByteIn -= 3;
                }
                return AnzByteIn;
            }
        }

        /// <summary>
        /// Alias of LengthByteInWithFailsafe with identical storage, used by Read, SetOnlineValues
        /// and GetEndAddress.
        /// </summary>
        public int AnzByteInWithProfisafe
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.LengthByteInWithFailsafe;
                }
                return this.m_LengthByteInWithFailsafe;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.LengthByteInWithFailsafe = value;
                }
                m_LengthByteInWithFailsafe = value;
            }
        }

        /// <summary>
        /// Same rule for outputs as AnzByteInWithoutFailsafe: 24 gives 19 and 10 gives 7.
        /// </summary>
        public int AnzByteOutWithoutFailsafe
        {
            get
            {
                int AnzByteOut = this.AnzByteOutWithProfisafe;
                if (AnzByteOut >= 17)
                {
                    AnzByteOut -= 5;
                }
                else
                {
                    AnzByteOut -= 3;
                }
                return AnzByteOut;
            }
        }

        public int AnzByteOutWithProfisafe
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.LengthByteOutWithFailsafe;
                }
                return m_LengthByteOutWithFailsafe;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.LengthByteOutWithFailsafe = value;
                }
                this.m_LengthByteOutWithFailsafe = value;

            }
        }

        /// <summary>
        /// Counts single bool channels, each one bit wide in GetChannelAtAddr. Bits left over in
        /// the bool bytes after these channels count as BoolByte space.
        /// </summary>
        public int AnzChannelBoolIn
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelBoolIn1v1;
                }
                return m_AnzChBoolIn;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelBoolIn1v1 = value;
                }
                m_AnzChBoolIn =  value;

            }
        }

        public int AnzChannelBoolOut
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelBoolOut;
                }
                return m_AnzChBoolOut;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelBoolOut = value;
                }
                this.m_AnzChBoolOut = value;

            }
        }

        public int AnzChannelDIntIn
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelDIntIn;
                }
                return  m_AnzChDIntIn;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelDIntIn = value;
                }
                m_AnzChDIntIn = value;

            }
        }

        public int AnzChannelDIntOut
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelDIntOut;
                }
                return m_AnzChDIntOut;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelDIntOut = value;
                }
                m_AnzChDIntOut = value;

            }
        }

        public int AnzChannelIntIn
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelIntIn;
                }
                return m_AnzChIntIn;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelIntIn = value;
                }
                this.m_AnzChIntIn = value;
            }
        }

        public int AnzChannelIntOut
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelIntOut;
                }
                return m_AnzChIntOut;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelIntOut = value;
                }
                this.m_AnzChIntOut = value;
            }
        }

        public int AnzChannelRealIn
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelRealIn;
                }
                return this.m_AnzChRealIn;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelRealIn = value;
                }
                this.m_AnzChRealIn = value;
            }
        }

        public int AnzChannelRealOut
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountChannelRealOut;
                }
                return m_AnzChRealOut;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountChannelRealOut = value;
                }
                this.m_AnzChRealOut = value;
            }
        }

        /// <summary>
        /// Plain value, not tied to either attribute set and not filled by Read or SetOnlineValues.
        /// </summary>
        public int ChanneldriverDatablockNumber { get; set; }

        /// <summary>
        /// Setting the base offset overwrites all twelve per-type offsets with the same value, so a
        /// per-type offset that must differ has to be set afterwards. The getter returns only the
        /// base offset and ignores later per-type changes.
        /// </summary>
        public int ChanneldriverDatablockOffset
        {
            get
            {
                return m_CodedDrvValOffset;
            }
            set
            {
                this.m_CodedDrvValOffset = value;
                this.m_CodedDrvValPVBoolInOffset = value;
                this.m_CodedDrvValPVDIntInOffset = value;
                this.m_CodedDrvValPVIntInOffset = value;
                this.m_CodedDrvValPVBoolOutOffset = value;
                this.m_CodedDrvValPVDIntOutOffset = value;
                this.m_CodedDrvValPVIntOutOffset = value;
                this.m_CodedDrvValQBADBoolInOffset = value;
                this.m_CodedDrvValQBADDIntInOffset = value;
                this.m_CodedDrvValQBADIntInOffset = value;
                this.m_CodedDrvValQBADBoolOutOffset = value;
                this.m_CodedDrvValQBADDIntOutOffset = value;
                this.m_CodedDrvValQBADIntOutOffset = value;
            }
        }

        /// <summary>
        /// Per-type offsets are plain fields with no attribute-set backing. Each holds whatever
        /// ChanneldriverDatablockOffset or its own setter last wrote, or 0.
        /// </summary>
        public int ChanneldriverDatablockOffsetPVBoolIn
        {
            get
            {
                return m_CodedDrvValPVBoolInOffset;
            }
            set
            {
                this.m_CodedDrvValPVBoolInOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetPVDIntIn
        {
            get
            {
                return m_CodedDrvValPVDIntInOffset;
            }
            set
            {
                this.m_CodedDrvValPVDIntInOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetPVIntIn
        {
            get
            {
                return m_CodedDrvValPVIntInOffset; ;
            }
            set
            {
                this.m_CodedDrvValPVIntInOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetPVBoolOut
        {
            get
            {
                return m_CodedDrvValPVBoolOutOffset; ;
            }
            set
            {
                this.m_CodedDrvValPVBoolOutOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetPVDIntOut
        {
            get
            {
                return m_CodedDrvValPVDIntOutOffset; ;
            }
            set
            {
                this.m_CodedDrvValPVDIntOutOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetPVIntOut
        {
            get
            {
                return m_CodedDrvValPVIntOutOffset;
            }
            set
            {
                this.m_CodedDrvValPVIntOutOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetQBADBoolIn
        {
            get
            {
                return m_CodedDrvValQBADBoolInOffset;
            }
            set
            {
                this.m_CodedDrvValQBADBoolInOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetQBADDIntIn
        {
            get
            {
                return m_CodedDrvValQBADDIntInOffset;
            }
            set
            {
                this.m_CodedDrvValQBADDIntInOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetQBADIntIn
        {
            get
            {
                return m_CodedDrvValQBADIntInOffset;
            }
            set
            {
                this.m_CodedDrvValQBADIntInOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetQBADBoolOut
        {
            get
            {
                return m_CodedDrvValQBADBoolOutOffset;
            }
            set
            {
                this.m_CodedDrvValQBADBoolOutOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetQBADDIntOut
        {
            get
            {
                return m_CodedDrvValQBADDIntOutOffset;
            }
            set
            {
                this.m_CodedDrvValQBADDIntOutOffset = value;
            }
        }

        public int ChanneldriverDatablockOffsetQBADIntOut
        {
            get
            {
                return m_CodedDrvValQBADIntOutOffset;
            }
            set
            {
                this.m_CodedDrvValQBADIntOutOffset = value;
            }
        }

        /// <summary>
        /// Same data as CountByteBoolIn1v1, reading and writing the same data-structure member and
        /// the same fallback field.
        /// </summary>
        public int CountBoolByteIn1v1
        {
            get
            {
                if (this.m_DataStructure != null)
                {
                    return m_DataStructure.CountByteBoolIn1v1;
                }
                return m_CountBoolByteIn1v1;
            }
            set
            {
                if (this.m_DataStructure != null)
                {
                    m_DataStructure.CountByteBoolIn1v1 = value;
                }
                m_CountBoolByteIn1v1 = value;
            }
        }

        /// <summary>
        /// The bound module-info set, or null. AddFSignature, CalculateSignatures and
        /// GetFIOStructureCRCSignature dereference it, so they need a bound object.
        /// </summary>
        public IFModuleInfo FailsafeModuleInfo
        {
            get { return m_ModuleInfo; }
        }

        /// <summary>
        /// Creates a new IFModule wrapper through the factory on each call. Returns null when no
        /// device item data was linked at binding time.
        /// </summary>
        public IFModule FailsafeModule
        {
            get 
            {
                if (this.m_LinkedModule != null)
                {
                    return FailsafeObjectFactory.Create<IFModule>(m_LinkedModule);
                }
                return null;
            }
        }

        /// <summary>
        /// Read-only view of MonitoringTime with the same bound and detached sources.
        /// </summary>
        public int FailsafeMonitoringTime
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.MonitoringTime;
                }
                return m_MonitoringTime;
            }
        }

        /// <summary>
        /// When bound, true means FParVersionMode is greater than 0, so a stored mode of 2 also
        /// reads true. The setter only ever writes 0 or 1: it first clears the mode to 0, then sets
        /// 1 when the value is true. When detached, the flag is stored as is and does not touch
        /// m_FParVersionMode.
        /// </summary>
        public bool FParVersion2
        {
            get
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.FParVersionMode > 0;
                }
                return m_UsesFParVersionMode1;
            }
            set
            {
                if (this.m_ModuleInfo != null)
                {
                    this.m_ModuleInfo.FParVersionMode = 0;
                    if (value)
                    {
                        this.m_ModuleInfo.FParVersionMode = 1;
                    }
                }
                m_UsesFParVersionMode1 = value;
            }
        }

        public int LogicalAdress
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.LogicalAdr;
                }
                return m_LogAdr;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.LogicalAdr = value;
                }
                m_LogAdr = value;
            }
        }

        public int ModuleSignature
        {
            get 
            {
                if (this.m_ModuleInfo != null)
                {
                    return m_ModuleInfo.ModuleCRC;
                }
                return m_ModuleSignature;
            }
            set 
            {
                if (this.m_ModuleInfo != null)
                {
                    m_ModuleInfo.ModuleCRC = value;
                }
                m_ModuleSignature = value;
            }
        }

        /// <summary>
        /// Not routed to any attribute set. It holds the value that Read or SetOnlineValues last
        /// produced, and stays 0 otherwise.
        /// </summary>
        public int ObjType
        {
            get { return m_ObjType; }
        }

        /// <summary>
        /// Always the same constant, independent of the module.
        /// </summary>
        public int VbgInfo
        {
            get { return VbgInfoConstant; }
        }
        #endregion
        #endregion

        #region Methods


        /// <summary>
        /// Reuses the first signature object linked to the module info, or creates one under it
        /// when none is linked; the name is applied only to a newly created signature. It then
        /// computes both signatures, storing the delta value in ValueString and the full value in
        /// ValueStringCoded. Returns false when no core object is bound or CalculateSignatures
        /// fails, and then the signature set is not written.
        /// </summary>
        public bool AddFSignature(string name)
        {
            ICoreObject signature = null;
            if (this.FailsafeModuleInfo.CoreObject != null)
            {
                // The collection is disposed when the using block ends, after its first element
                // has been taken out.
                using (ICoreObjectCollection signaturceCollection = this.FailsafeModuleInfo.CoreObject.
                                                                         GetLinkedObjects(FModuleInfo.FModuleInfoToFSignatures))
                {
                    if (signaturceCollection == null || signaturceCollection.Count == 0)
                    {
                        signature = FSignature.CreateInstance(this.FailsafeModuleInfo.CoreObject.Context,
                                                              this.FailsafeModuleInfo.CoreObject);
                        ICoreAttributes coreAttributes = signature.GetCoreAttributes(true);
                        if (coreAttributes != null)
                        {
                            coreAttributes.Name = name;
                        }
                    }
                    else
                    {
                        signature = signaturceCollection[0];
                    }
                }
            }
            else
            {
                return false;
            }

            string signatureDelta;
            string signatureFull;

            // Signature values are only written back when the attribute check inside
            // CalculateSignatures passes.
            bool success = CalculateSignatures(out signatureDelta, out signatureFull);
            if (!success)
            {
                return false;
            }

            IFSignature signatureSet = signature.GetAttributeSet<IFSignature>();
            signatureSet.ValueString = signatureDelta;
            signatureSet.ValueStringCoded = signatureFull;

            return true;
        }

        /// <summary>
        /// Sums fixed weights per channel: each bool byte, input or output, adds 2*8 twice (32),
        /// each int channel adds 4+2 (6), and each DInt channel adds 6+2 (8); real channels add
        /// nothing. For example, one input bool byte, one output bool byte, two input ints and one
        /// input DInt give 32+32+12+8 = 84.
        /// </summary>
        public int CalcCodedDrvValSize()
        {
            return 0
                                      + AnzBoolByteIn * 2 * 8
                                      + AnzBoolByteIn * 2 * 8
                                      + AnzBoolByteOut * 2 * 8
                                      + AnzBoolByteOut * 2 * 8
                                      + AnzChannelIntIn * 4
                                      + AnzChannelIntIn * 2
                                      + AnzChannelIntOut * 4
                                      + AnzChannelIntOut * 2
                                      + AnzChannelDIntIn * 6
                                      + AnzChannelDIntIn * 2
                                      + AnzChannelDIntOut * 6
                                      + AnzChannelDIntOut * 2;
        }

        /// <summary>
        /// Always throws; looking up channel driver info by address is not available for this
        /// module type.
        /// </summary>
        public bool TryGetChannelDriverInfoByAddress(int byteAddress, int bitAddress, OperandRange range, out IIoChannelDriverInfo channelDriverInfo)
        {
            throw new NotSupportedException("there are no channel Drivers in Classic");
        }

        /// <summary>
        /// For data structure version 1 or lower, a stored CRC of 0 counts as no value and the
        /// computation is skipped. Otherwise the stored CRC is compared with ComputeCRC7. Because
        /// ComputeCRC7 always reports success, the comparison alone decides between
        /// VALUES_NOT_EQUAL and VALUES_EQUAL. A version 2 structure with a stored 0 is still
        /// compared.
        /// </summary>
        public FailsafeCRC7State CheckCRC7()
        {
            if (this.DataStructureVersion <= 1 && this.FIOStructureDescCRC == 0)
            {
                return FailsafeCRC7State.NO_VALUE;
            }

            bool success;
            uint computedCrc7 = ComputeCRC7(out success);
            if (success && this.FIOStructureDescCRC != computedCrc7)
            {
                return FailsafeCRC7State.VALUES_NOT_EQUAL;
            }
            return FailsafeCRC7State.VALUES_EQUAL;
        }

        /// <summary>
        /// In S7-1500 the limit for the classic drivers number of channels is 12, 
        /// regardless of size of the channels (Byte, Int or DInt).
        /// </summary>
        /// <returns></returns>
        public bool CheckForValidChannelStructure()
        {
            //the maximum of bool channels is 8
            if (this.CountByteBoolIn1v1 > 8 || this.CountByteBoolOut > 8)
            {
                // Each rule returns false at once, so later rules are not evaluated after the
                // first failure.
                return false;
            }
            //max value of U(8)U8 channels is 0
            if (this.CountByteU8U8In > 0 ||
                this.CountByteU8U8Out > 0)
            {
                return false;
            }
            //max value of composite channels is 0
            if (this.CountByteCompositeIn > 0 ||
                this.CountByteCompositeOut > 0)
            {
                return false;
            }
            //the channels real are not supported in S7-1500
            if (this.CountChannelRealIn > 0 ||
                this.CountChannelRealOut > 0)
            {
                return false;
            }
            //  general restiction of the classic safety drivers
            int sumIn = (this.CountByteBoolIn1v1) +
                        (this.CountChannelIntIn * 2) +
                        (this.CountChannelDIntIn * 4);
            int sumOut = this.CountByteBoolOut +
                         (this.CountChannelIntOut * 2) +
                         (this.CountChannelDIntOut * 4);
            // Inputs and outputs weigh bool bytes by 1, int channels by 2 and DInt channels by 4.
            // For example, 2 bool bytes, 1 int and 2 DInts give 2+2+8 = 12 and are accepted; one
            // more int makes 14 and fails.
            if (sumIn > 12 || sumOut > 12)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the version-dependent value list and packs each value into two bytes. It then
        /// runs the 16-bit routine for version 1 or lower, or the 32-bit routine for version 2. For
        /// any other version neither branch runs and 0 is returned. success is set to true before
        /// either branch and never cleared.
        /// </summary>
        public UInt32 ComputeCRC7(out bool success)
        {
            UInt32 crc7 = 0;
            success = true;
            List<byte> byteList;
            int version = DataStructureVersion;
            List<int> values = GetCRC7AttributeValues(version);

            // Version 1 yields 12 values, so 24 bytes go into the 16-bit routine. Version 2 adds
            // five values, giving 17 values and 34 bytes.
            if (version <= 1)
            {
                byteList = MakeByteArray(values);
                crc7 = Crc16_4eab(byteList, (UInt32)(byteList.Count));
            }

            if (version == 2)
            {
                byteList = MakeByteArray(values);
                crc7 = Crc32Calculation(byteList, (uint)(byteList.Count));
            }

            return crc7;
        }

        /// <summary>
        /// Creates a new FModuleInfo core object under parent and binds its attribute sets to this
        /// wrapper, replacing any earlier binding. Nothing happens when parent is null. When only
        /// context is null, no object is created and binding is skipped, because GetAttributeSets
        /// ignores null.
        /// </summary>
        public void Create(ICoreContext context, ICoreObject parent)
        {
            if (parent != null)
            {
                ICoreObject moduleInfoObject = null;
                if (moduleInfoObject == null)
                {
                    ICreateParams createParams = new CreateParams();

                    if (context != null)
                    {
                        moduleInfoObject = FModuleInfo.CreateInstance(context, parent, createParams);
                    }
                }

                this.GetAttributeSets(moduleInfoObject);
            }
        }

        /// <summary>
        /// Walks the module's data from its start address in a fixed order: real channels, bool
        /// channels, the rest of the bool bytes, int channels, DInt channels, and finally
        /// everything up to the end address as Profisafe area. The first region that contains the
        /// searched address wins, and its start is returned in channelStartAddress. Example with 3
        /// bool channels, 1 bool byte and 1 int, in bit offsets from the start: bit 1 is Bool
        /// starting at bit 1, bit 5 is BoolByte starting at bit 3, and bit 12 is Int starting at
        /// bit 8.
        /// </summary>
        public bool GetChannelAtAddr(IFailsafeAddress address, bool isInput, out FailsafeDriverChannelType channelType, out IFailsafeAddress channelStartAddress)
        {
            channelType = FailsafeDriverChannelType.BoolByte;
            // Defaults returned when no region matches.
            channelStartAddress = new FailsafeAddress(default(OperandRange), 0, 0);
            FailsafeAddress searchAddress = address as FailsafeAddress;

            // The start uses the range of the searched address. The final Profisafe check compares
            // against an end address in DB3 for inputs or DB4 for outputs.
            FailsafeAddress startAddress = GetStartAddress(searchAddress.Range) as FailsafeAddress;
            FailsafeAddress currentAddress = startAddress;
            FailsafeAddress lastAddress = startAddress;

            // real channels, 32 bits each
            int channelCount = GetAnzRealChn(isInput);
            // Each loop stops once currentAddress passes the searched address. lastAddress then
            // holds the start of the channel that contains it, which the following test confirms.
            for (int channel = 0; channel < channelCount && currentAddress <= searchAddress; channel++)
            {
                lastAddress = currentAddress;
                currentAddress += new FailsafeAddress(currentAddress.Range, 0, 32);
            }
            // The channelCount >= 1 condition keeps an empty channel group from matching while
            // lastAddress still sits at the group start.
            if (channelCount >= 1 && currentAddress > searchAddress && lastAddress <= searchAddress)
            {
                channelStartAddress = lastAddress;
                channelType = FailsafeDriverChannelType.Real;
                return true;
            }

            // bool channels, one bit each
            FailsafeAddress boolStartAddress = currentAddress;
            channelCount = GetBoolChn(isInput);
            lastAddress = currentAddress;
            for (int channel = 0; channel < channelCount && currentAddress <= searchAddress; channel++)
            {
                lastAddress = currentAddress;
                currentAddress += new FailsafeAddress(currentAddress.Range, 0, 1);
            }
            if (channelCount >= 1 && currentAddress > searchAddress && lastAddress <= searchAddress)
            {
                channelStartAddress = lastAddress;
                channelType = FailsafeDriverChannelType.Bool;
                return true;
            }

            // remaining bits of the bool bytes
            lastAddress = currentAddress;
            int boolByteCount = GetAnzBoolByte(isInput);
            // Jumps from the start of the bool area by the full bool byte size. The bits after the
            // single bool channels, up to the end of the bool bytes, form one BoolByte region that
            // starts after the last bool channel.
            currentAddress = boolStartAddress + new FailsafeAddress(boolStartAddress.Range, 0, boolByteCount * 8);
            if (searchAddress < currentAddress && searchAddress >= lastAddress)
            {
                channelStartAddress = lastAddress;
                channelType = FailsafeDriverChannelType.BoolByte;
                return true;
            }

            // int channels, 16 bits each
            lastAddress = currentAddress;
            channelCount = GetIntChn(isInput);
            for (int channel = 0; channel < channelCount && currentAddress <= searchAddress; channel++)
            {
                lastAddress = currentAddress;
                currentAddress += new FailsafeAddress(currentAddress.Range, 0, 16);
            }
            if (channelCount >= 1 && currentAddress > searchAddress && lastAddress <= searchAddress)
            {
                channelStartAddress = lastAddress;
                channelType = FailsafeDriverChannelType.Int;
                return true;
            }

            // dint channels, 32 bits each
            channelCount = GetDIntChn(isInput);
            for (int channel = 0; channel < channelCount && currentAddress <= searchAddress; channel++)
            {
                lastAddress = currentAddress;
                currentAddress += new FailsafeAddress(currentAddress.Range, 0, 32);
            }
            if (channelCount >= 1 && currentAddress > searchAddress && lastAddress <= searchAddress)
            {
                channelStartAddress = lastAddress;
                channelType = FailsafeDriverChannelType.DInt;
                return true;
            }

            // rest of the module up to its end address
            if (searchAddress >= currentAddress && searchAddress <= GetEndAddress(isInput))
            {
                // Anything after the DInt channels, up to and including the end address, counts as
                // Profisafe data.
                channelStartAddress = currentAddress;
                channelType = FailsafeDriverChannelType.Profisafe;
                return true;
            }
            // Addresses before the start or past the end address return false with the defaults
            // set above.
            return false;
        }

        /// <summary>
        /// Always throws; no channel driver blocks exist for this module type.
        /// </summary>
        public UInt32 GetChannelNumberOffsetForMixModule(IIoChannelDriverInfo channelDriverInfo)
        {
            throw new NotSupportedException("There are no channel driver blocks in classic.");
        }

        /// <summary>
        /// Returns the address of the last bit of the module's data: the start in DB3 for inputs or
        /// DB4 for outputs, plus the total bytes times 8 minus 1 bits. For example, 6 input bytes
        /// give an offset of 47 bits. With 0 bytes the decrement is skipped and the end equals the
        /// start.
        /// </summary>
        public IFailsafeAddress GetEndAddress(bool isInput)
        {
            int length;
            OperandRange range = OperandRange.DB3;
            if (!isInput)
            {
                range = OperandRange.DB4;
            }
            FailsafeAddress startAddress = GetStartAddress(range) as FailsafeAddress;
            if (isInput)
            {
                length = AnzByteInWithProfisafe * 8;
            }
            else
            {
                length = AnzByteOutWithProfisafe * 8;
            }
            if (length > 0)
            {
                --length;
            }
            return startAddress + new FailsafeAddress(range, 0, length);
        }

        /// <summary>
        /// The byte part is the logical address and the bit part is 0, in whichever range is
        /// requested.
        /// </summary>
        public IFailsafeAddress GetStartAddress(OperandRange range)
        {
            return new FailsafeAddress(range, this.LogicalAdress, 0);
        }

        public bool IsBitSetInChannelMaskIn(int bitNr)
        {
            return IsBitSetInChannelMask(bitNr, this.ChannelMaskIn);
        }

        public bool IsBitSetInChannelMaskOut(int bitNr)
        {
            return IsBitSetInChannelMask(bitNr, this.ChannelMaskOut);
        }

        /// <summary>
        /// Reads 22 consecutive items of the parent member by index, in a fixed order that the
        /// block layout must match. Indices 0 to 12 are the IDB number, logical address, channel
        /// counts, byte lengths and module signature; 13 and 14 form the object type; 15 to 21 are
        /// the masks, bool byte count, parameter mode, passivation and DInt counts. A null parent
        /// leaves everything unchanged, and the method returns true in every case.
        /// </summary>
        public bool Read(ISyntaxCheck syntaxChecker, IMember parentItem)
        {
            int i = 0;

            if (parentItem == null)
            {
                return true;
            }

            int value;

            //IDBNr
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            // Writes go through the property setters, so a bound object updates its attribute sets
            // as well as the local fields.
            this.IDBNr = value;
            i++;
            //LogicalAdress
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.LogicalAdress = value;
            i++;
            //m_AnzChRealIn
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzChannelRealIn = value;
            i++;
            //AnzChannelBoolIn
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzChannelBoolIn = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzBoolByteIn = value;
            i++;

            //AnzChannelIntIn
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzChannelIntIn = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzChannelRealOut = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzChannelBoolOut = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzBoolByteOut = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzChannelIntOut = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzByteInWithProfisafe = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzByteOutWithProfisafe = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            // Writes ModuleCRC on a bound module-info set, since ModuleSignature maps there.
            this.ModuleSignature = value;
            i++;
            int wordValue = 0;
            int dwordValue = 0;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out wordValue);
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out dwordValue);
            i++;

            // Item 14 supplies the upper 16 bits and item 13 the lower ones. For example, a word
            // of 3 and a dword of 1 give 0x00010003, which is 65539.
            m_ObjType = dwordValue << 16 | wordValue;

            if (this.m_ModuleInfo != null)
            {
                // The composed type replaces the bound ModuleType. When detached, m_ModuleType
                // stays unchanged and only ObjType holds the value.
                m_ModuleInfo.ModuleType = this.ObjType;
            }

            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.ChannelMaskIn = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.ChannelMaskOut = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.CountBoolByteIn1v1 = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            // Any non-zero item counts as true, which a bound object stores as FParVersionMode 1.
            this.FParVersion2 = value != 0;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.ChannelPassivation = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            this.AnzChannelDIntIn = value;
            i++;
            FailsafeBlock.ReadItem(syntaxChecker, parentItem, i, out value);
            // Last item; the index is not advanced after it.
            this.AnzChannelDIntOut = value;

            return true;
        }

        /// <summary>
        /// Builds the full signature from module id, type, logical address, IDB number and
        /// parameter mode, plus the structure CRC. Builds the delta signature from monitoring time,
        /// module CRC, passivation, both channel masks and the acknowledgement flag. Each text goes
        /// through Crc32.Calc and is printed as a signed int, so it may start with a minus sign.
        /// Both outputs are already set when a later check fails and false is returned.
        /// </summary>
        private bool CalculateSignatures(out string signatureDelta, out string signatureFull)
        {
            signatureDelta = string.Empty;
            signatureFull = string.Empty;

            List<string> deltaAttributes = new List<string>
                              {
                                  AttrMonitoringTime,
                                  AttrModuleCRC,
                                  AttrChannelPassivation,
                                  AttrChannelMaskIn,
                                  AttrChannelMaskOut,
                                  AttrUsesOperatorAck
                              };

            List<string> fullAttributes = new List<string>
                              {
                                  AttrModuleId,
                                  AttrModuleType,
                                  AttrLogicalAdr,
                                  AttrIDBNr,
                                  AttrFParVersionMode
                              };

            List<string> signatureRelevantExtensionAttributes = new List<string>
                              {
                                  AttrAutomaticNumber,
                                  AttrChannelPassivationSupported,
                                  AttrInputBaseAddress,
                                  AttrOutputBaseAddress,
                                  AttrStoredNameStorage
                              };

            // Fullsignature is always calculated with the same values to compare signatures of parts of a project independently.
            string signatureFullString = GetSignatureString(fullAttributes);
            // The pieces are concatenated without separators, as in ModuleType/5LogicalAdr/256,
            // with the FIOStructureDescCRC piece appended last.
            signatureFullString += GetFIOStructureCRCSignature();

            signatureFull = ((int)Crc32.Calc(signatureFullString.ToCharArray())).ToString();

            // To calculate a signature based only on delta attributes they have to be converted in a string
            string signatureString = GetSignatureString(deltaAttributes);

            signatureDelta = ((int)Crc32.Calc(signatureString.ToCharArray())).ToString();

            //sanity check if all attributes are correct

            ICoreObject core = this.FailsafeModuleInfo.CoreObject;
            // The attribute check needs a bound core object; without one the method fails after
            // the outputs are already computed.
            if (core == null)
            {
                return false;
            }

            // GetAttributeSet for CoreObject does not extend IGenericAttributeSet Interface if Attributeset is not existent
            IGenericAttributeSet attributeSet = core.GetAttributeSet<IFModuleInfo>() as IGenericAttributeSet;

            if (attributeSet == null || attributeSet.Names.Count == 0)
            {
                return false;
            }

            // Use an attributeList for checking this makes everything more readable.
            List<string> attributeCheckList = new List<string>();
            attributeCheckList.AddRange(fullAttributes);
            attributeCheckList.AddRange(deltaAttributes);
            attributeCheckList.AddRange(signatureRelevantExtensionAttributes);

            // Check signature relevant Attributes 
            foreach (string attr in attributeSet.Names)
            {
                // Any attribute name on the set that is outside the three lists makes the whole
                // calculation fail. Adding an attribute to the module info therefore means adding
                // its name to one of these lists.
                if (!attributeCheckList.Contains(attr))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts the core object if it is of any of the three listed types; otherwise it throws
        /// with a message naming them.
        /// </summary>
        private void CheckForValidType(ICoreObject coreObject)
        {
            List<Type> types = new List<Type> 
            {   typeof(FModuleInfo), 
                typeof(S7ControllerTargetData), 
                typeof(S7ControllerOnlineTargetData)
            };

            if (!types.Any(t => coreObject.IsTypeOf(t)))
            {
                throw new InvalidOperationException("Parameter coreObject must have one of the following types: " + 
                                                     "S7ControllerTargetData, S7ControllerOnlineTargetData, ModuleInfo");
            }
        }

        /// <summary>
        /// Replaces the linked module and both attribute sets from the given core object; a null
        /// object leaves the current binding as it is. Null lookup results are tolerated, because
        /// every property checks its set for null before use.
        /// </summary>
        private void GetAttributeSets(ICoreObject core)
        {
            if (core != null)
            {
                // Variant One: ModuleInfo
                this.m_LinkedModule = core.GetLinkedObject(FModuleInfo.FModuleInfoToDeviceItemData);

                m_ModuleInfo = core.GetAttributeSet<IFModuleInfo>();
                m_DataStructure = core.GetAttributeSet<IFIODataStructure>();
            }
        }

        /// <summary>
        /// This and the helpers below pick the input or output count for one channel type, as
        /// GetChannelAtAddr needs them.
        /// </summary>
        private int GetAnzRealChn(bool isInput)
        {
            int AnzRealChn = this.AnzChannelRealOut;
            if (isInput)
            {
                AnzRealChn = this.AnzChannelRealIn;
            }
            return AnzRealChn;
        }

        private int GetBoolChn(bool isInput)
        {
            int BoolChn = this.AnzChannelBoolOut;
            if (isInput)
            {
                BoolChn = this.AnzChannelBoolIn;
            }
            return BoolChn;
        }

        private int GetIntChn(bool isInput)
        {
            int IntChn = this.AnzChannelIntOut;
            if (isInput)
            {
                IntChn = this.AnzChannelIntIn;
            }
            return IntChn;
        }

        private int GetDIntChn(bool isInput)
        {
            if (!isInput)
            {
                return this.AnzChannelDIntOut;
            }
            return this.AnzChannelDIntIn;
        }

        private int GetAnzBoolByte(bool isInput)
        {
            int AnzBoolByte = this.AnzBoolByteOut;
            if (isInput)
            {
                AnzBoolByte = this.AnzBoolByteIn;
            }
            return AnzBoolByte;
        }

        /// <summary>
        /// Bit numbers outside 0 to 31 give false instead of being shifted. For example, mask 10
        /// (binary 1010) has bit 1 set and bit 2 clear. Bit 31 uses the sign bit and still works,
        /// because the AND result is compared with the bit mask itself.
        /// </summary>
        private bool IsBitSetInChannelMask(int bitNr, int channelMask)
        {
            bool returnValue = false;

            if (bitNr < 0 || bitNr > 31)
            {
                returnValue = false;
            }
            else
            {
                int bitMask = 1;
                bitMask = bitMask << bitNr;
                if ((bitMask & channelMask) == bitMask)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Lists the structure values in a fixed order, inputs first and then outputs. Each
        /// direction has its total length, composite bytes, bool channels and bytes, int channels
        /// and real channels. Version 2 puts the structure version first and, in each direction,
        /// inserts U8U8 bytes after composite and DInt channels after int. The order is part of the
        /// CRC, so reordering changes every computed value.
        /// </summary>
        private List<int> GetCRC7AttributeValues(int version)
        {
            List<int> values = new List<int>();

            if (version == 2)
            {
                values.Add(this.DataStructureVersion);
            }

            //analog input channels - byte
            values.Add(this.LengthByteInWithFailsafe);
            //analog input channels - CompositeIn = 0
            values.Add(this.CountByteCompositeIn);
            if (version == 2)
            {
                //analog input channels - u8u8 = 0
                values.Add(this.CountByteU8U8In);
            }

            //digital input channels Bool
            values.Add(this.CountChannelBoolIn1v1);
            values.Add(this.CountByteBoolIn1v1);

            //analog input channels - int
            values.Add(this.CountChannelIntIn);
            if (version == 2)
            {
                //analog input channels - dint
                values.Add(this.CountChannelDIntIn);
            }

            //realIn = 0
            values.Add(this.CountChannelRealIn);

            //analog output channels - byte
            values.Add(this.LengthByteOutWithFailsafe);
            //analog output channels - composite = 0
            values.Add(this.CountByteCompositeOut);
            if (version == 2)
            {
                //analog output channels - u8u8 = 0
                values.Add(this.CountByteU8U8Out);
            }

            //analog output channels - bool
            values.Add(this.CountChannelBoolOut);
            values.Add(this.CountByteBoolOut);

            //analog output channels - int
            values.Add(this.CountChannelIntOut);
            if (version == 2)
            {
                //analog output channels - dint
                values.Add(this.CountChannelDIntOut);
            }
            //analog output channels - real = 0
            values.Add(this.CountChannelRealOut);

            return values;
        }

        /// <summary>
        /// Keeps only the low 16 bits of each value and writes them high byte first. This relies on
        /// BitConverter putting the low byte at index 0, as it does on little-endian machines. For
        /// example, 300 (0x012C) becomes 0x01, 0x2C, and 70000 keeps only 0x1170.
        /// </summary>
        private List<byte> MakeByteArray(List<int> crc7Values)
        {
            List<byte> byteList = new List<byte>();

            for (int i = 0; i < crc7Values.Count; i++)
            {
                byte[] temp = BitConverter.GetBytes(crc7Values[i]);
                byteList.Add(temp[1]);
                byteList.Add(temp[0]);
            }

            return byteList;
        }

        /// <summary>
        /// Bitwise shift-register CRC over the first len bytes, most significant bit first,
        /// starting from 0. Each bit is shifted in from the right, and the constant is XORed in
        /// when the bit shifted out on the left was set. Two zero bytes are fed after the data so
        /// every data bit passes through the whole 16-bit register. len must not exceed the list
        /// length; an empty list gives 0.
        /// </summary>
        private UInt16 Crc16_4eab(List<byte> byteList, UInt32 len)
        {
            UInt16 crc = 0;
            for (int i = 0; i < len + 2; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    UInt16 tmp;
                    if (i >= len)
                    {
                        tmp = 0;
                    }
                    else
                    {
                        // Bit j of the byte, counted from the most significant end: j=0 takes bit
                        // 7.
                        tmp = (UInt16)((byteList[i] >> (7 - j)) & 0x0001);
                    }

                    if ((crc & 0x8000) != 0)
                    {
                        crc = (UInt16)(crc << 1);
                        crc = (UInt16)(crc | tmp);
                        crc = (UInt16)(crc ^ 0x4eab);
                    }
                    else
                    {
                        crc = (UInt16)(crc << 1);
                        crc = (UInt16)(crc | tmp);
                    }
                }
            }
            return crc;
        }

        /// <summary>
        /// Same shift-register scheme as Crc16_4eab, with a 32-bit register, a different constant,
        /// and four trailing zero bytes to match the register width.
        /// </summary>
        private UInt32 Crc32Calculation(List<byte> byteList, UInt32 len)
        {
            UInt32 crc = 0;
            for (int i = 0; i < len + 4; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // The data bit is held in a UInt16 but is only ever 0 or 1, so OR-ing it into
                    // the 32-bit register sets just the lowest bit.
                    UInt16 tmp;
                    if (i >= len)
                    {
                        tmp = 0;
                    }
                    else
                    {
                        tmp = (UInt16)((byteList[i] >> (7 - j)) & 0x01);
                    }

                    if ((crc & 0x80000000) != 0)
                    {
                        crc <<= 1;
                        crc |= tmp;
                        crc ^= 0xf46dbb73;
                    }
                    else
                    {
                        crc <<= 1;
                        crc |= tmp;
                    }
                }
            }

            return crc;
        }

        /// <summary>
        /// Returns the structure CRC part of the full signature: FIOStructureDescCRC and a slash,
        /// followed by the raw value from the data-structure set. It is empty when the core object
        /// or that set is missing. The set is looked up fresh on the core object, so the local
        /// fallback is never used here.
        /// </summary>
        private string GetFIOStructureCRCSignature()
        {
            string returnString = string.Empty;
            ICoreObject core = this.FailsafeModuleInfo.CoreObject;

            if (core != null)
            {
                IFIODataStructure fIODataStructure = core.GetAttributeSet<IFIODataStructure>() as IFIODataStructure;
                if (fIODataStructure != null)
                {
                    returnString = AttrFIOStructureDescCRC + "/" + fIODataStructure.FIOStructureDescCRC;
                }
            }
            return returnString;
        }

        /// <summary>
        /// Converts the attribute values of all attributes in the given list to a String and concatenates them.
        /// </summary>
        /// <param name="attributeList">List of attribute names to convert to string and concatenate</param>
        /// <returns>The concatenated String of all Attribute values.
        ///          Empty String if one attribute is unknown or no signature was found.</returns>
        private string GetSignatureString(List<string> attributeList)
        {
            // Values come from the module-info set looked up fresh on the core object, not from
            // the properties, so detached fallback values never enter a signature.
            string signatureString = string.Empty;

            if (this.m_ModuleInfo == null)
            {
                return signatureString;
            }

            ICoreObject core = this.m_ModuleInfo.CoreObject;
            if (core == null)
            {
                return signatureString;
            }

            IFModuleInfo safetyModuleInfoSet = core.GetAttributeSet<IFModuleInfo>();
            if (safetyModuleInfoSet == null)
            {
                return signatureString;
            }

            foreach (string attribute in attributeList)
            {
                switch (attribute)
                {
                    case AttrModuleId:
                        // Each piece is the attribute name, a slash and the value's default string
                        // form, so a bool prints as True or False.
                        signatureString += "ModuleId/" + safetyModuleInfoSet.ModuleId;
                        break;
                    case AttrModuleType:
                        signatureString += "ModuleType/" + safetyModuleInfoSet.ModuleType;
                        break;
                    case AttrLogicalAdr:
                        signatureString += "LogicalAdr/" + safetyModuleInfoSet.LogicalAdr;
                        break;
                    case AttrIDBNr:
                        signatureString += "IDBNr/" + safetyModuleInfoSet.IDBNr;
                        break;
                    case AttrFParVersionMode:
                        signatureString += "FParVersionMode/" + safetyModuleInfoSet.FParVersionMode;
                        break;
                    case AttrUsesOperatorAck:
                        signatureString += "UsesOperatorAck/" + safetyModuleInfoSet.UsesOperatorAck;
                        break;
                    case AttrMonitoringTime:
                        signatureString += "MonitoringTime/" + safetyModuleInfoSet.MonitoringTime;
                        break;
                    case AttrModuleCRC:
                        signatureString += "ModuleCRC/" + safetyModuleInfoSet.ModuleCRC;
                        break;
                    case AttrChannelPassivation:
                        signatureString += "ChannelPassivation/" + safetyModuleInfoSet.ChannelPassivation;
                        break;
                    case AttrChannelMaskIn:
                        signatureString += "ChannelMaskIn/" + safetyModuleInfoSet.ChannelMaskIn;
                        break;
                    case AttrChannelMaskOut:
                        signatureString += "ChannelMaskOut/" + safetyModuleInfoSet.ChannelMaskOut;
                        break;
                    default:
                        signatureString = string.Empty;
                        break;
                }
            }
            return signatureString;
        }

        /// <summary>
        /// Shows the module id and the byte addresses of the start and computed end of the input
        /// (DB3) and output (DB4) areas; both areas start at the logical address.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Name: " + this.ModuleId + " ");
            sb.Append(string.Format("| Input: {0}...{1} ",
                this.GetStartAddress(OperandRange.DB3).ByteAdr,
                this.GetEndAddress(true).ByteAdr));
            sb.Append(string.Format("| Output: {0}...{1}",
                this.GetStartAddress(OperandRange.DB4).ByteAdr,
                this.GetEndAddress(false).ByteAdr));
            return sb.ToString();
        }

        /// <summary>
        /// Applies a list of 20 online values by index through the property setters. The layout
        /// differs from Read: index 12 is the complete object type, there is no module signature
        /// entry, and indices 13 to 19 match Read's items 15 to 21. A shorter list throws at the
        /// first missing index, after the earlier values have already been applied.
        /// </summary>
        public void SetOnlineValues(IList<int> values)
        {
            this.IDBNr = values[0];
            this.LogicalAdress = values[1];
            this.AnzChannelRealIn = values[2];
            this.AnzChannelBoolIn = values[3];
            this.AnzBoolByteIn = values[4];
            this.AnzChannelIntIn = values[5];
            this.AnzChannelRealOut = values[6];
            this.AnzChannelBoolOut = values[7];
            this.AnzBoolByteOut = values[8];
            this.AnzChannelIntOut = values[9];
            this.AnzByteInWithProfisafe = values[10];
            this.AnzByteOutWithProfisafe = values[11];
            // Taken as is, without the word and dword composition that Read performs.
            m_ObjType = values[12];

            if (this.m_ModuleInfo != null)
            {
                m_ModuleInfo.ModuleType = this.ObjType;
            }

            this.ChannelMaskIn = values[13];
            this.ChannelMaskOut = values[14];
            this.CountBoolByteIn1v1 = values[15];
            this.FParVersion2 = values[16] != 0;
            this.ChannelPassivation = values[17];
            this.AnzChannelDIntIn = values[18];
            this.AnzChannelDIntOut = values[19];
        }

        #endregion
    }
}
