/*
 * Answers what the MDD properties of a controller allow: block number ranges, block counts and
 * sizes, address and tag limits, supported data types and system function lists. ReadProperties
 * fills the numeric limits and clears every cache. After that, the getters, IsSupported and
 * GenerateAllDataType rebuild their caches from the same properties on first use. Data type
 * support is kept in two forms: 256-bit BitArrays built by LoadOperandTypes from four-int masks,
 * and sets of upper-case type names built by GenerateAllDataType. Reference type classes are
 * admitted only when the controller's feature set reports persistent reference support.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.HwObject;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Toolbox.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Tracing.Logger;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// MDD-Service-Edit implementation.
    /// Contains assignment of MDD properties to the object.
    /// </summary>
    internal class MddServiceEdit : MDDServiceBase, IMDDServiceEditTestSupport, IMDDServiceEdit
    {
        /// <summary>
        /// Sentinel value of IecplMaxRetain. When MaxRetain equals it, GetMaxRetentive asks the
        /// hardware configuration facade for the real limit instead of returning the stored value.
        /// </summary>
        const int MaxRetainDynamicValue = -2;

        #region private members

        /// <summary>
        /// Remote reachable type bits. They are IecplDataTypes merged with the hardware mask, with
        /// reference types removed when unsupported, then narrowed to the user whitelist.
        /// LoadOperandTypes builds them, and null means not loaded yet.
        /// </summary>
        private BitArray m_OperandTypes;

        /// <summary>
        /// Initial all supported types by MDD, for OMS.
        /// </summary>
        private BitArray m_UnfilteredOperandTypes;

        /// <summary>
        /// Initial all supported types by SPL Compiler, for OMS.
        /// </summary>
        private BitArray m_SystemOperandTypes;

        /// <summary>
        /// Cached four ints of IecplDataTypes. It is null until DataTypes is first read, and null
        /// again after ReadProperties.
        /// </summary>
        private int[] m_DataTypes;

        /// <summary>
        /// Cached IecplCompileDataTypes masks. When the property is empty, this holds four zeros.
        /// </summary>
        private int[] m_SystemReachableDataTypes;

        /// <summary>
        /// Cached IecplHardwareDataTypesMask ints. GenerateAllDataType maps them to type classes
        /// 128 to 255.
        /// </summary>
        private int[] m_HardwareDataTypes;

        /// <summary>
        /// Contains all supported Full Names of remote and system reachable data types
        /// </summary>
        private HashSet<string> m_AllDataTypes;

        /// <summary>
        /// Contains all supported Full Names of all data types
        /// </summary>
        private HashSet<string> m_AllAndSysReachableDataTypes;

        /// <summary>
        /// Lazy caches filled by GetListFromRangeListWithFloats on first access. ReadProperties
        /// resets them to null.
        /// </summary>
        private PEDictionary<int, int> m_SfcVersionDictionary;

        private PEDictionary<int, int> m_MultiCoreDictionary;

        private PEDictionary<int, int> m_SfbVersionDictionary;

        /// <summary>
        /// Cached number ranges. The empty default set by ReadProperties makes the matching getter
        /// re-read its MDD property.
        /// </summary>
        private MDDMinMax m_DbRange;
        private MDDMinMax m_FbRange;
        private MDDMinMax m_FcRange;

        /// <summary>
        /// Cached OB ranges, kept as a list because OB numbers may form more than one range.
        /// </summary>
        private List<MDDMinMax> m_ObRangeList;

        /// <summary>
        /// Cached IecplLanguageFeatures. The getter replaces an empty result with a fixed default
        /// list.
        /// </summary>
        private List<int> m_LanguageFeatures;

        #endregion

        #region public attributes

        /// <summary>
        /// Address and tag limits assigned in ReadProperties from the properties named there. The
        /// test support methods can overwrite them.
        /// </summary>
        public int MaxI { get; protected set; }
        public int MaxQ { get; protected set; }
        public int MaxM { get; protected set; }
        /// <summary>
        /// May hold MaxRetainDynamicValue, so callers needing the effective limit go through
        /// GetMaxRetentive.
        /// </summary>
        public int MaxRetain { get; protected set; }
        public int MaxT { get; protected set; }
        public int MaxC { get; protected set; }
        /// <summary>
        /// These two have public setters, unlike the other limits.
        /// </summary>
        public int MaxLCycle { get; set; }
        public int MaxLEvent { get; set; }

        /// <summary>
        /// Maximal number of DBs
        /// </summary>
        public int MaxDBCount { get; protected set; }

        /// <summary>
        /// Maximal length of a DB's user data
        /// </summary>
        public int MaxDBLen { get; protected set; }

        /// <summary>
        /// Maximal length of a DB's user data and max count elements for other block types
        /// </summary>
        public int MaxDBCompleteLen { get; protected set; }

        /// <summary>
        /// Maximal number of OBs
        /// </summary>
        public int MaxOBCount { get; protected set; }

        /// <summary>
        /// Maximal length of a OB's user data
        /// </summary>
        public int MaxOBLen { get; protected set; }

        /// <summary>
        /// Maximal number of FBs
        /// </summary>
        public int MaxFBCount { get; protected set; }

        /// <summary>
        /// Maximal length of a FB's user data
        /// </summary>
        public int MaxFBLen { get; protected set; }

        /// <summary>
        /// Maximal number of FCs
        /// </summary>
        public int MaxFCCount { get; protected set; }

        /// <summary>
        /// Maximal length of a FC's user data
        /// </summary>
        public int MaxFCLen { get; protected set; }

        /// <summary>
        /// Read in ReadProperties with a default value used when the property is absent.
        /// </summary>
        public int MaxCallHierarchy { get; protected set; }

        public int MaxStructureNesting { get; protected set; }

        public int MaxArrayDimensions { get; protected set; }

        /// <summary>
        /// -1, the default from ReadProperties, means no limit.
        /// </summary>
        public int MaxNumberOfBlocks { get; protected set; }

        public int MaxNumberFirstLevelMember { get; protected set; }

        /// <summary>
        /// Returns MaxRetain unless it is the dynamic sentinel, in which case it queries the
        /// facade. The query runs on every call because its result is not stored.
        /// </summary>
        public int GetMaxRetentive()
        {
            var rentive = MaxRetain;

            if (rentive == MaxRetainDynamicValue)
            {
                // The controller goes in through the argument collection, and the answer is read
                // back from the same collection under the key MaxRetain.
                var args = new NameObjectCollection(2) { { "Controller", ControllerTarget } };

                object isSuccess;
                ControllerTarget.GetCommonService<IHwcnBasicsFacade>().CallMethod("GetDynamicMaxRetainMemory", "IECPL", args, out isSuccess);

                // isSuccess is typed object, so this cast assumes the facade hands back a boolean.
                if (!(bool)isSuccess)
                    throw new InvalidOperationException("Error getting MaxRetain from HWCN!");

                // If the value does not parse, TryParse sets rentive to 0, and 0 is returned.
                int.TryParse(args["MaxRetain"].ToString(), out rentive);
            }

            return rentive;
        }

        #endregion

        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mddProperties">Properties of the MDD</param>
        /// <param name="controllerTarget">Device</param>
        internal MddServiceEdit(MddPersistentCache.IMddProperties mddProperties, ICoreObject controllerTarget)
            : base(mddProperties, controllerTarget)
        {
        }
        #endregion

        /// <summary>
        /// Initializes available and system reachable datatypes
        /// </summary>
        protected void GenerateAllDataType()
        {
            // Both name sets are built in the same pass, so one null check guards both.
            // ReadProperties nulls them to force a rebuild.
            if (m_AllDataTypes != null)
                return;

            m_AllDataTypes = new HashSet<string>();
            m_AllAndSysReachableDataTypes = new HashSet<string>();

            // Nullable so that IsPersistentReferenceSupported runs at most once per build, and
            // only if a reference type class is actually met.
            bool? isPersistentReferenceSupported = null;

            // Every enum value is visited. A value found in no mask is simply left out of both
            // sets.
            foreach (TypeClass dataType in Enum.GetValues(typeof(TypeClass)))
            {
                // Reference type classes bypass the masks. They enter only the system reachable
                // name set, and only with persistent reference support.
                if (s_ArrayTypeClassWithReference.Contains(dataType))
                {
                    isPersistentReferenceSupported ??= IsPersistentReferenceSupported();

                    if (isPersistentReferenceSupported.Value)
                    {
                        var asString = dataType.AsString(false, true).ToUpperInvariant();
                        m_AllAndSysReachableDataTypes.Add(asString);
                    }

                    // Skips the mask checks whether or not support exists, so reference types
                    // never reach AllDataTypes.
                    continue;
                }

                // Each int holds 32 type bits. Example: type class value 70 gives arrayIndex 2,
                // bitIndex 6, mask 64; value 140 gives arrayIndex 4, which the hardware branch
                // maps to HardwareDataTypes[0], bit 12. For bitIndex 31 the mask is int.MinValue,
                // and the equality test still works. Values of 256 and up match neither branch and
                // are skipped.
                var arrayIndex = (int)dataType / 32;
                var bitIndex = (int)dataType % 32;
                var mask = 1 << bitIndex;

                // DataTypes
                if (arrayIndex <= 3)
                {
                    // A type set in IecplDataTypes goes into both sets. It must not also be set in
                    // IecplCompileDataTypes; if it is, this throws.
                    if ((DataTypes[arrayIndex] & mask) == mask)
                    {
                        if ((SystemReachableDataTypes[arrayIndex] & mask) == mask)
                            throw new InvalidOperationException($"IecplDataTypes and IecplCompileDataTypes from {ConfigObjectTypeName} contain the same data type. This is not allowed. A datatype can be spezified inside IecplDataTypes or IecplCompileDataTypes!");

                        var asString = dataType.AsString(false, true).ToUpperInvariant();
                        m_AllDataTypes.Add(asString);
                        m_AllAndSysReachableDataTypes.Add(asString);

                        continue;
                    }

                    // Types set only in IecplCompileDataTypes are system reachable but stay out of
                    // AllDataTypes.
                    if ((SystemReachableDataTypes[arrayIndex] & mask) == mask)
                    {
                        var asString = dataType.AsString(false, true).ToUpperInvariant();
                        m_AllAndSysReachableDataTypes.Add(asString);

                        continue;
                    }
                }

                // IecplHardwareDataTypesMask
                else if (arrayIndex <= 7)
                {
                    // Hardware mask ints cover type classes 128 to 255, so indices 4 to 7 become 0
                    // to 3.
                    arrayIndex -= 4;

                    // Hardware types enter both sets, and no overlap check is made against the
                    // compile types.
                    if ((HardwareDataTypes[arrayIndex] & mask) == mask)
                    {
                        var asString = dataType.AsString(false, true).ToUpperInvariant();
                        m_AllDataTypes.Add(asString);
                        m_AllAndSysReachableDataTypes.Add(asString);
                    }
                }
            }
        }

        #region Mdd Supported Types
        /// <summary>Type bits, bit == 1 -> typeClass is supported. (MDD property 'IecplDataTypes')</summary>
        public int[] DataTypes
        {
            get
            {
                if (m_DataTypes == null)
                {
                    // Exactly four entries are required, one int per 32 type classes from 0 to
                    // 127; any other count throws.
                    var lst = GetListFromRangeList("IecplDataTypes", true);

                    if (lst.Count != 4)
                        throw new InvalidOperationException($"IecplDataTypes from {ConfigObjectTypeName} has wrong dimension of {lst.Count} instead of 4!");

                    m_DataTypes = lst.ToArray();
                }

                return m_DataTypes;
            }
        }

        /// <summary>Type bits, bit == 1 -> typeClass is system reachable. (MDD property 'IecplCompileDataTypes')</summary>
        public int[] SystemReachableDataTypes
        {
            get
            {
                if (m_SystemReachableDataTypes == null)
                {
                    var lst = GetListFromRangeList("IecplCompileDataTypes", false);

                    // Unlike DataTypes, an empty list is accepted and means no system reachable
                    // types. Any count other than 0 or 4 throws.
                    if (lst.Count == 4)
                    {
                        m_SystemReachableDataTypes = lst.ToArray();
                    }
                    else if (lst.Count == 0)
                    {
                        m_SystemReachableDataTypes = new int[4];
                    }
                    else
                    {
                        throw new InvalidOperationException($"IecplCompileDataTypes from {ConfigObjectTypeName} has wrong dimension of {lst.Count} instead of 4!");
                    }
                }

                return m_SystemReachableDataTypes;
            }
        }

        /// <summary>All supported full names of remote reachable and system reachable data types</summary>
        public HashSet<string> AllDataTypes
        {
            get
            {
                // Builds both name sets on first use, so later reads only return the cached set.
                GenerateAllDataType();
                return m_AllDataTypes;
            }
        }

        /// <summary>All supported full names of all data types</summary>
        public HashSet<string> AllAndSysReachableDataTypes
        {
            get
            {
                GenerateAllDataType();
                return m_AllAndSysReachableDataTypes;
            }
        }

        /// <summary>Check if <see cref="TypeClass"/> is supported</summary>
        public bool IsSupported(TypeClass ot, IsSupportedFilter filter)
        {
            // Builds all three BitArrays on the first call. The type class value is used directly
            // as the bit index, so a value of 256 or more would be out of range for the 256-bit
            // arrays.
            LoadOperandTypes();

            switch (filter)
            {
                // RemoteReachable uses the fully filtered set. SystemReachable adds
                // IecplCompileDataTypes to it. All uses the copy taken before the reference and
                // user filters.
                case IsSupportedFilter.RemoteReachable:
                    return m_OperandTypes[(int)ot];
                case IsSupportedFilter.SystemReachable:
                    return m_SystemOperandTypes[(int)ot];
                case IsSupportedFilter.All:
                    return m_UnfilteredOperandTypes[(int)ot];
                default:
                    throw new ArgumentOutOfRangeException(nameof(filter));
            }
        }

        /// <summary>All supported <see cref="TypeClass"/> by MDD</summary>
        public BitArray AllSupportedTypesByMDD
        {
            get
            {
                // Returns the cached instance itself, not a copy, so a caller's changes would
                // alter later IsSupported results for the All filter.
                LoadOperandTypes();
                return m_UnfilteredOperandTypes;
            }
        }

        /// <summary>Check if <see cref="BlockClass"/> is available by number</summary>
        public bool IsSupported(BlockClass blockType, int blockNo)
        {
            // SFC and SFB numbers are looked up as keys of their version dictionaries, and OBs in
            // the multi-range list. Data struct types go to the virtual IsSupportedSdt. All others
            // go to GetBlockNumberRange, which throws for block classes it does not list.
            switch (blockType)
            {
                case BlockClass.SFC:
                    return SfcVersionDictionary.ContainsKey(blockNo);
                case BlockClass.SFB:
                    return SfbVersionDictionary.ContainsKey(blockNo);
                case BlockClass.DataStructType:
                    return IsSupportedSdt(blockNo);
                case BlockClass.OB:
                    return MDDMinMax.IsNumberInsideRange(blockNo, OBRangeList);
                default:
                    return GetBlockNumberRange(blockType).Contains(blockNo);
            }
        }

        /// <summary>
        /// Returns a block class's number ranges as a list, so OBs with several ranges and the
        /// single-range classes share one shape. FB and DB both map to DBRange here, while
        /// ProgramFunctionBlock maps to FBRange.
        /// </summary>
        public List<MDDMinMax> GetRangeList(BlockClass blockType)
        {
            MDDMinMax range;
            switch (blockType)
            {
                case BlockClass.Program:
                case BlockClass.LibraryFunctionBlock:
                case BlockClass.LibraryFunction:
                    range = new MDDMinMax(0, 0xFFFF);
                    break;
                case BlockClass.OB:
                    // Returns the cached list itself, so changing it alters the cache.
                    return OBRangeList;
                case BlockClass.FB:
                case BlockClass.DB:
                    range = DBRange;
                    break;
                case BlockClass.FC:
                case BlockClass.GlobalDataFunction:
                    range = FCRange;
                    break;
                case BlockClass.ProgramFunctionBlock:
                    range = FBRange;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(blockType));
            }

            // A new one-element list on every call, so a caller may change it without affecting
            // the cache.
            return new List<MDDMinMax> { range };
        }

        /// <summary>
        /// Uses the same mapping as GetRangeList for FB, DB, FC, GlobalDataFunction and
        /// ProgramFunctionBlock. UDT and Program start at 1, and library blocks at 0. OB, SFC and
        /// SFB fall through to the exception.
        /// </summary>
        public MDDMinMax GetBlockNumberRange(BlockClass blockType)
        {
            switch (blockType)
            {
                case BlockClass.FB:
                case BlockClass.DB:
                    return DBRange;
                case BlockClass.FC:
                case BlockClass.GlobalDataFunction:
                    return FCRange;
                case BlockClass.ProgramFunctionBlock:
                    return FBRange;
                // The device describes no UDT numbers: a UDT's are those the block service numbers it in (1 to 65535).
                case BlockClass.UDT:
                case BlockClass.Program:
                    return new MDDMinMax(1, 0xFFFF);
                case BlockClass.LibraryFunction:
                case BlockClass.LibraryFunctionBlock:
                    return new MDDMinMax(0, 0xFFFF);
            }

            throw new ArgumentOutOfRangeException(nameof(blockType));
        }

        /// <summary>
        /// Rejects every number; it is virtual so a subclass can allow data struct types.
        /// </summary>
        protected virtual bool IsSupportedSdt(int blockNo)
        {
            return false;
        }

        /// <summary>Type bits, bit == 0 -> typeClass is not supported anyway (MDD property 'IecplHardwareDataTypesMask')</summary>
        public int[] HardwareDataTypes
        {
            get
            {
                if (m_HardwareDataTypes == null)
                {
                    // Exactly four entries are required, otherwise this throws. The ints describe
                    // type classes 128 to 255.
                    var lst = GetListFromRangeList("IecplHardwareDataTypesMask", false);

                    if (lst.Count != 4)
                        throw new InvalidOperationException($"IecplHardwareDataTypesMask from {ConfigObjectTypeName} is undefined!");

                    m_HardwareDataTypes = lst.ToArray();
                }

                return m_HardwareDataTypes;
            }
        }

        /// <summary>Contains Lang IDs which are supported by the controller family (MDD property 'IecplLanguageFeatures')</summary>
        public List<int> LanguageFeatures
        {
            get
            {
                if (m_LanguageFeatures == null)
                {
                    m_LanguageFeatures = GetListFromRangeList("IecplLanguageFeatures", false);

                    // A missing or empty property falls back to a fixed default list of language
                    // IDs.
                    if (m_LanguageFeatures == null || m_LanguageFeatures.Count == 0)
                        m_LanguageFeatures = new List<int> { 12, 14, 20, 21, 32 };
                }

                return m_LanguageFeatures;
            }
        }

        #endregion

        /// <summary>
        /// Maximum DB number (MDD property 'IecplDBNumbers')
        /// </summary>
        public MDDMinMax DBRange
        {
            get
            {
                // IsEmpty doubles as the not-loaded marker, because ReadProperties resets the
                // field to default.
                if (m_DbRange.IsEmpty)
                    m_DbRange = GetRange("IecplDBNumbers");

                return m_DbRange;
            }
        }

        /// <summary>
        /// Maximum FB number (MDD property 'IecplFBNumbers')
        /// </summary>
        public MDDMinMax FBRange
        {
            get
            {
                if (m_FbRange.IsEmpty)
                    m_FbRange = GetRange("IecplFBNumbers");

                return m_FbRange;
            }
        }

        /// <summary>
        /// Maximum FC number (MDD property 'IecplFCNumbers')
        /// </summary>
        public MDDMinMax FCRange
        {
            get
            {
                if (m_FcRange.IsEmpty)
                    m_FcRange = GetRange("IecplFCNumbers");

                return m_FcRange;
            }
        }

        /// <summary>
        /// List of possible OBs (MDD property 'IecplOBNumbers')
        /// </summary>
        public List<MDDMinMax> OBRangeList
        {
            get
            {
                // Calls the string overload that reads the IecplOBNumbers property, not the
                // BlockClass overload above.
                return m_ObRangeList ??= GetRangeList("IecplOBNumbers");
            }
        }

        // SFC-Number, Version
        public PEDictionary<int, int> SfcVersionDictionary
        {
            get
            {
                // Built once per ReadProperties cycle. IsSupported only checks that an SFC number
                // is a key, not its version.
                return m_SfcVersionDictionary ??= GetListFromRangeListWithFloats("IecplSFCList", true);
            }
        }

        public PEDictionary<int, int> MultiCoreDictionary
        {
            get
            {
                return m_MultiCoreDictionary ??= GetListFromRangeListWithFloats("IecplOBClassesSupportingMultiCores", false);
            }
        }

        // SFB-Number, Version
        public PEDictionary<int, int> SfbVersionDictionary
        {
            get
            {
                return m_SfbVersionDictionary ??= GetListFromRangeListWithFloats("IecplSFBList", true);
            }
        }

        #region test assist

        /// <summary>
        /// Gives DB, FC and FB the same range from 0 to upperBound and makes the OB list a single
        /// equal range. A later ReadProperties clears these and reloads them from the MDD.
        /// </summary>
        void IMDDServiceEditTestSupport.SetMaximalBlockNumbers(int upperBound)
        {
            m_DbRange = m_FcRange = m_FbRange = new MDDMinMax(0, upperBound);
            m_ObRangeList = new List<MDDMinMax> { m_DbRange };
        }

        void IMDDServiceEditTestSupport.SetMaximalCountOfBlockType(int upperBound)
        {
            // Overwrites the counts read by ReadProperties until ReadProperties runs again.
            MaxOBCount = upperBound;
            MaxFBCount = upperBound;
            MaxFCCount = upperBound;
            MaxDBCount = upperBound;
        }

        void IMDDServiceEditTestSupport.SetMaximalTagLimits(int upperBound)
        {
            // MaxRetain is not touched here, so GetMaxRetentive keeps the value from the MDD.
            MaxM = upperBound;
            MaxQ = upperBound;
            MaxI = upperBound;
            MaxLCycle = upperBound;
            MaxLEvent = upperBound;
            MaxT = upperBound;
            MaxC = upperBound;
        }

        #endregion

        /// <summary>
        /// Reads a MDD property
        /// </summary>
        public override void ReadProperties()
        {
            base.ReadProperties();

            MaxI = this.GetMddPropertyOrFallbackOrThrow<int>("IecplMaxInputLogicalAddress", "MaxInputLogicalAddress");
            MaxQ = this.GetMddPropertyOrFallbackOrThrow<int>("IecplMaxOutputLogicalAddress", "MaxOutputLogicalAddress");
            MaxM = this.GetMddPropertyOrThrow<int>("IecplMaxMemory");
            MaxRetain = this.GetMddPropertyOrThrow<int>("IecplMaxRetain");
            MaxT = this.GetMddPropertyOrThrow<int>("IecplMaxTimer");
            MaxC = this.GetMddPropertyOrThrow<int>("IecplMaxCounter");
            MaxLCycle = this.GetMddPropertyOrThrow<int>("IecplMaxLCycle");
            MaxLEvent = this.GetMddPropertyOrThrow<int>("IecplMaxLEvent");
            MaxDBCount = this.GetMddPropertyOrThrow<int>("IecplDBCount");
            MaxDBLen = this.GetMddPropertyOrThrow<int>("IecplDBSize");
            // Must come after MaxDBLen, because MaxDBLen is the default when IecplMaxDBCompleteLen
            // is absent.
            MaxDBCompleteLen = this.GetMddPropertyOrDefault("IecplMaxDBCompleteLen", MaxDBLen);
            MaxOBCount = this.GetMddPropertyOrThrow<int>("IecplOBCount");
            MaxOBLen = this.GetMddPropertyOrThrow<int>("IecplOBSize");
            MaxFBCount = this.GetMddPropertyOrThrow<int>("IecplFBCount");
            MaxFBLen = this.GetMddPropertyOrThrow<int>("IecplFBSize");
            MaxFCCount = this.GetMddPropertyOrThrow<int>("IecplFCCount");
            MaxFCLen = this.GetMddPropertyOrThrow<int>("IecplFCSize");

            // Every lazy cache is dropped so the getters and LoadOperandTypes rebuild from the
            // properties just read. The ranges return to default, whose empty state triggers their
            // reload.
            m_DataTypes = null;
            m_SystemReachableDataTypes = null;
            m_HardwareDataTypes = null;
            m_AllDataTypes = null;
            m_AllAndSysReachableDataTypes = null;
            m_SfcVersionDictionary = null;
            m_SfbVersionDictionary = null;
            m_MultiCoreDictionary = null;
            m_DbRange = default;
            m_FbRange = default;
            m_FcRange = default;
            m_ObRangeList = null;
            m_LanguageFeatures = null;
            m_OperandTypes = null;
            m_SystemOperandTypes = null;
            m_UnfilteredOperandTypes = null;

            /**
             * Limit to 8 because the stack is only a UINT8 in SPL TasmRuntime.
             */
            MaxCallHierarchy = this.GetMddPropertyOrDefault<int>("IecplMaxCallHierarchy", 8);

            MaxStructureNesting = this.GetMddPropertyOrDefault("IecplMaxStructureNesting", 8);

            /**
             * Limit to 6 because ARRAY_DIMENSION_SIZE_1, ARRAY_DIMENSION_SIZE_2 .. ARRAY_DIMENSION_SIZE_6 are available in SST symbol tables
             */
            MaxArrayDimensions = this.GetMddPropertyOrDefault("IecplMaxArrayDimensions", 6);

            // Use default value of -1 if MDD property is not available, meaning no limit for maximun number of blocks.
            MaxNumberOfBlocks = this.GetMddPropertyOrDefault("IecplMaxNumberOfBlocks", -1);

            // Use default value of -1 if MDD property is not available, meaning no limit for number of members in first level of DBs and Datatypes.
            MaxNumberFirstLevelMember = this.GetMddPropertyOrDefault("IecplMaxNumberFirstLevelMember", -1);
        }

        /// <summary>
        /// Returns false when there is no controller or no target info or feature set, and
        /// otherwise asks the feature set. The explicit cast to VELVOTROInfo throws if the target
        /// info has another type.
        /// </summary>
        private bool IsPersistentReferenceSupported()
        {
            if (ControllerTarget == null)
                return false;

            var featureSet = ((VELVOTROInfo)IecplUtilities.GetTargetInfo(ControllerTarget))?.GetFeatureSet<IInternalFeatureSet>();
            return featureSet?.IsPersistentReferenceSupported() ?? false;
        }

        #region Private members

        /// <summary>Load and merge MDD Properties IecplDataTypes, IecplCompileDataTypes and HardwareDataTypes for client and system reachable data types</summary>
        private void LoadOperandTypes()
        {
            // Only m_OperandTypes is tested; the other two arrays are assigned in the same pass
            // below.
            if (m_OperandTypes != null)
                return;

            // ecplDataTypes is not optional
            m_OperandTypes = RetrieveOperandTypes("IecplDataTypes", true);

            // Offset 4 places the hardware mask in ints 4 to 7, covering type classes 128 to 255,
            // and ORs it with the IecplDataTypes bits 0 to 127. A missing or all-zero mask leaves
            // m_OperandTypes as it was.
            m_OperandTypes = MergeOperandTypes("IecplHardwareDataTypesMask", 4);

            // Copied before the reference filter, so the All filter still reports reference types
            // the controller cannot use.
            m_UnfilteredOperandTypes = new BitArray(m_OperandTypes);

            // Clears bits in place. It runs before the compile type merge so the system set does
            // not inherit reference bits from m_OperandTypes.
            FilterPeristentRef(m_OperandTypes);

            // When IecplCompileDataTypes is missing or all zero, this is the very same BitArray as
            // m_OperandTypes. FilterUserSupportedTypes returns a new array, so the user filter
            // below does not narrow the system set.
            m_SystemOperandTypes = MergeOperandTypes("IecplCompileDataTypes");

            m_OperandTypes = FilterUserSupportedTypes(m_OperandTypes);
        }

        /// <summary>
        /// Reads element at the given int offset and ORs the current m_OperandTypes into that newly
        /// read array, which is returned. m_OperandTypes itself is not modified.
        /// </summary>
        private BitArray MergeOperandTypes(string element, int offset = 0)
        {
            var retrievedData = RetrieveOperandTypes(element, false, offset);

            if (retrievedData == null)
                return m_OperandTypes;

            if (element == "IecplCompileDataTypes")
            {
                // The And runs on a copy so retrievedData stays intact for the Or below. Only bits
                // 0 to 127 are compared, the range that offset 0 can fill.
                BitArray compareResult = new BitArray(retrievedData).And(m_OperandTypes);
                for (int i = 0; i < 128; ++i)
                {
                    if (compareResult[i])
                        throw new InvalidOperationException($"IecplDataTypes and IecplCompileDataTypes from {ConfigObjectTypeName} contain the same data type. This is not allowed. A datatype can be spezified inside IecplDataTypes or IecplCompileDataTypes!");
                }
            }

            return retrievedData.Or(m_OperandTypes);
        }

        /// <summary>
        /// Turns a four-entry range list into a 256-bit array. Each entry must have equal min and
        /// max, and its value fills int slots offset, offset+1 and so on. Example: values 5, 0, 0,
        /// 0 set bits 0 and 2 at offset 0, and bits 128 and 130 at offset 4.
        /// </summary>
        private BitArray RetrieveOperandTypes(string element, bool mandatory, int offset = 0)
        {
            // A missing property yields null, even when mandatory is true.
            if (!this.TryGetMddProperty(element, out IList<IRangeEntry<int>> dataTypes))
                return null;

            if (dataTypes.Count != 4)
            {
                // An empty list is allowed only for optional properties; any other count besides
                // four throws.
                if (!mandatory && dataTypes.Count == 0)
                    return null;

                throw new InvalidOperationException($"{element} from {ConfigObjectTypeName} has wrong dimension of {dataTypes.Count} instead of 4!");
            }

            bool allIsZero = true;
            var bits = new int[8];

            foreach (var dataType in dataTypes)
            {
                var val = dataType.MinValue;

                allIsZero &= (val == 0);

                // With offset 0 the upper four ints stay zero, so bits 128 to 255 are clear.
                bits[offset++] = val;

                // Checked after the value is stored; a mismatch throws, so no partial array is
                // returned.
                if (val != dataType.MaxValue)
                    throw new InvalidOperationException($"{element} from {ConfigObjectTypeName} has different min/max value");
            }

            // Return null if no operand-type is supported, so no additional cast is done
            return allIsZero ? null : new BitArray(bits);
        }

        /// <summary>
        /// Removes all types which a not supported by User
        /// </summary>
        internal static BitArray FilterUserSupportedTypes(BitArray operandTypes)
        {
            // Bit indices of the type classes usable in user programs
            var supportedOt = new[]
            {
                191, 22, 132, 128, 133, 60, 25, 23, 24, 36,
                26, 32, 33, 1, 2, 176, 178, 179, 177, 180,
                181, 182, 183, 3, 168, 170, 169, 171, 28, 9,
                208, 210, 209, 7, 14, 6, 129, 130, 134, 135,
                131, 137, 144, 147, 146, 148, 152, 156, 155, 149,
                145, 150, 154, 153, 151, 79, 5, 66, 50, 48,
                64, 65, 51, 160, 164, 194, 163, 161, 195, 193,
                192, 197, 196, 162, 200, 201, 202, 203, 204, 205,
                206, 175, 20, 173, 8, 96, 174, 12, 55, 19,
                11, 29, 10, 54, 53, 49, 52, 63, 0, 61,
                4, 62,
            };

            // The whitelist is intersected with operandTypes in this fresh array. The input is not
            // modified, and And requires both arrays to be 256 bits long.
            var ret = new BitArray(256);
            foreach (var typeClass in supportedOt)
                ret.Set(typeClass, true);

            return ret.And(operandTypes);
        }

        /// <summary>
        /// Adds and removes persistent reference if <see cref="TypeClass.elTYPE_REF"/> is supported
        /// </summary>
        /// <param name="operandTypes"></param>
        private void FilterPeristentRef(BitArray operandTypes)
        {
            // All six reference types are cleared in place only when the plain reference bit is
            // set and the controller lacks support. If elTYPE_REF is clear, the array reference
            // bits are left as they are.
            if (operandTypes[(int)TypeClass.elTYPE_REF] && !IsPersistentReferenceSupported())
            {
                foreach (var typeClass in s_ArrayTypeClassWithReference)
                    operandTypes.Set((int)typeClass, false);
            }
        }

        #endregion

        /// <summary>
        /// Reference type classes handled apart from the masks. GenerateAllDataType adds them only
        /// to the system reachable names when supported, and FilterPeristentRef clears them from
        /// the bit sets when not.
        /// </summary>
        private static readonly TypeClass[] s_ArrayTypeClassWithReference =
        {
            TypeClass.elTYPE_REF,
            TypeClass.elType_ARRAY_AREF,
            TypeClass.elType_ARRAY_WREF,
            TypeClass.elType_ARRAY_CREF,
            TypeClass.elType_ARRAY_DWREF,
            TypeClass.elType_ARRAY_DREF
        };
    }
}
