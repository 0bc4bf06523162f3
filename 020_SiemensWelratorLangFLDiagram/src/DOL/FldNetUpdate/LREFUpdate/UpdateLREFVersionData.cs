using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    /// <summary>
    /// Holds all data necessary for updating the version of an LREF call.
    /// </summary>
    internal class UpdateLREFVersionData
    {
        #region Fields

        /// <summary>
        /// Configures the call update. That is, whether a call should be updated or deleted and in which library a target function should be searched.
        /// </summary>
        private ICallUpdateConfiguration m_CallUpdateConfiguration;

        /// <summary>
        /// The polymorphic part of the call to be updated.
        /// </summary>
        private IFLDNetUpdateInstructionPart m_OldPolymorphicPart;

        /// <summary>
        /// The instance DB that this call refers to.
        /// </summary>
        private IFLDNetUpdateReference m_OldInstance;

        /// <summary>
        /// The old function block.
        /// </summary>
        private IInstruction m_OldInstruction;

        /// <summary>
        /// The old polymorphic part attributes.
        /// </summary>
        private IFLDPartAttributes m_OldPolymorphicPartAttributes;

        /// <summary>
        /// The gate of the old polymorphic part.
        /// </summary>
        private IFLDLREFGate m_OldGate;

        /// <summary>
        /// Compiler info which was originally placed in the polymorphic part.
        /// </summary>
        private string m_OldTypeOfCompiler;

        /// <summary>
        /// Mapping from the unique name of a template parameter to its type.
        /// </summary>
        private IDictionary<string, ISplSwType> m_OldParamNameType;

        /// <summary>
        /// Mapping between the unique operation name and the operation as its defined in old instruction.
        /// </summary>
        private IDictionary<string, string> m_OldOperationNameType;

        /// <summary>
        /// Mapping between the cardinality and the value as its defined in old instruction.
        /// </summary>
        private IDictionary<string, int> m_OldCardinalityNameValue;

        /// <summary>
        /// A list of the library parameter infos of the old instruction.
        /// </summary>
        private ILibraryParameterInfo[] m_OldLibraryParameterInfos;

        /// <summary>
        /// The library parameter information of a line IN parameter. Parameterless parts have line In and line Out parameters.
        /// </summary>
        private ILibraryParameterInfo m_OldLineInParamInfo;

        /// <summary>
        /// The library parameter information of a line OUT parameter. Parameterless parts have line In and line Out parameters.
        /// </summary>
        private ILibraryParameterInfo m_OldLineOutParamInfo;

        /// <summary>
        /// A mapping between a library parameter info and its name.
        /// </summary>
        private IDictionary<string, ILibraryParameterInfo> m_OldLibraryParameterNameToInfoCaseSensitive = new Dictionary<string, ILibraryParameterInfo>(0);

        /// <summary>
        /// A mapping between a library parameter info and its name.
        /// </summary>
        private IDictionary<string, ILibraryParameterInfo> m_OldLibraryParameterNameToInfoCaseInsensitive = new Dictionary<string, ILibraryParameterInfo>(0);

        /// <summary>
        /// The new polymorphic part. If no new polymorphic part exists a new instance of <see cref="IFLDNetUpdateInstructionPart"/> is created first.
        /// </summary>
        private IFLDNetUpdateInstructionPart m_NewPolymorphicPart;

        /// <summary>
        /// The instance DB considering a switch safety operation.
        /// </summary>
        private IFLDNetUpdateReference m_NewInstance;

        /// <summary>
        /// The new function block.
        /// </summary>
        private IInstruction m_NewInstruction;

        /// <summary>
        /// The new polymorphic part attributes.
        /// </summary>
        private IFLDPartAttributes m_NewPolymorphicPartAttributes;

        /// <summary>
        /// The gate of the new polymorphic part.
        /// </summary>
        private IFLDLREFGate m_NewGate;

        /// <summary>
        /// A list of the library parameter infos of the new instruction.
        /// </summary>
        private ILibraryParameterInfo[] m_NewLibraryParameterInfos;

        /// <summary>
        /// A mapping between a new library parameter info and its name.
        /// </summary>
        private IDictionary<string, ILibraryParameterInfo> m_NewLibraryParameterNameToInfoCaseSensitive = new Dictionary<string, ILibraryParameterInfo>(0);

        /// <summary>
        /// A mapping between a new library parameter info and its lower case name.
        /// </summary>
        private IDictionary<string, ILibraryParameterInfo> m_NewLibraryParameterNameToInfoCaseInsensitive = new Dictionary<string, ILibraryParameterInfo>(0);

        /// <summary>
        /// Holds all connections belonging to links or inner nested pins within the selection, that must not be changed and that have to be kept at the beginning of a power line.
        /// </summary>
        private IList<ParameterRelation> m_ConnectionNonParameterToKeepBeginning = new List<ParameterRelation>(0);

        /// <summary>
        /// Holds all connections belonging to links or inner nested pins within the selection, that must not be changed and that have to be kept at the end of a power line.
        /// </summary>
        private IList<ParameterRelation> m_ConnectionNonParameterToKeepEnd = new List<ParameterRelation>(0);

        /// <summary>
        /// Holds connections belonging to links or inner nested pins within the selection, that must not be kept anymore and that should therefor get deleted.
        /// </summary>
        private IList<ParameterRelation> m_ConnectionParameterToDelete = new List<ParameterRelation>();

        /// <summary>
        /// Holds connections belonging to links or inner nested pins within the selection, that were stored locally and have to be opened at the original location.
        /// </summary>
        private IList<ParameterRelation> m_ConnectionParameterToOpen = new List<ParameterRelation>();

        /// <summary>
        /// Holds connections belonging to links or inner nested pins within the selection, that will get a new version of a function block.
        /// </summary>
        private IList<ParameterRelation> m_ConnectionParameterToUpdate = new List<ParameterRelation>();

        /// <summary>
        /// Maps new signature informations to <see cref="AffectedParameterInfo"/>
        /// </summary>
        private IDictionary<ILibraryParameterInfo, AffectedParameterInfo> m_NewLibraryParameterInfoToLibSpecificCallUpdateInfo = new Dictionary<ILibraryParameterInfo, AffectedParameterInfo>(0);

        /// <summary>
        /// A mapping between the library parameter info of the new signature with the library parameter info of the old signature.
        /// </summary>
        private IDictionary<ILibraryParameterInfo, ILibraryParameterInfo> m_OldLibraryParameterInfoToNewLibraryParameterInfo = new Dictionary<ILibraryParameterInfo, ILibraryParameterInfo>(0);

        /// <summary>
        /// The library parameter information of a line IN parameter. Parameterless parts have line In and line Out parameters.
        /// </summary>
        private ILibraryParameterInfo m_NewLineInParamInfo;

        /// <summary>
        /// The library parameter information of a line OUT parameter. Parameterless parts have line In and line Out parameters.
        /// </summary>
        private ILibraryParameterInfo m_NewLineOutParamInfo;


        #endregion Fields

        #region TypeDef

        /// <summary>
        /// Holds the connection lists.
        /// </summary>
        [Flags]
        private enum ConnectionListIdentifier
        {
            /// <summary>
            /// No connection list at all. Nothing is getting deleted from a lst.
            /// </summary>
            None = 0,

            /// <summary>
            /// The connection parameter list in which connections are stored, which should be opened. This list contains only connections, which are necessary for the update of the instruction. In other cases a warning should be generated.
            /// </summary>
            ConnectionParameterToOpen = 1,

            /// <summary>
            /// The connection parameter list in which connections are stored, which are no longer necessary. E.g. after updating the declaration of an instruction, where not all parameters of the old call are used.
            /// </summary>
            ConnectionParameterToDelete = 2,

            /// <summary>
            /// The connection parameter list in which connections are stored, which should be updated to a new instruction.
            /// </summary>
            ConnectionParameterToUpdate = 4,

            /// <summary>
            /// The connection parameter to keep at beginning list in which connections are stored which belong to operands.
            /// </summary>
            ConnectionParameterToKeepBeginning = 8,

            /// <summary>
            /// The connection parameter to keep at end list in which connections are stored which belong to operands.
            /// </summary>
            ConnectionParameterToKeepEnd = 0x10
        }

        #endregion TypeDef

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateLREFVersionData"/>.
        /// </summary>
        /// <param name="oldPolymorphicPart">
        ///  The old part which should be updated.
        /// </param>
        /// <param name="configuration">
        ///  <see cref="ICallUpdateConfiguration"/> which contains the configuration for call updating. That is, if a switch safety operation should be generated and in which library a target function should be search.
        /// </param>
        public UpdateLREFVersionData(IFLDNetUpdateInstructionPart oldPolymorphicPart, ICallUpdateConfiguration configuration)
        {
            // configuration is required, but the old part may be null.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            m_OldPolymorphicPart = oldPolymorphicPart;
            m_CallUpdateConfiguration = configuration;
            // A null old part is accepted. All old-side fields then stay null, except those given
            // empty defaults below.
            if (oldPolymorphicPart != null)
            {
                m_OldInstance = oldPolymorphicPart.DataBlock;
                m_OldInstruction = oldPolymorphicPart.Instruction;
                m_OldPolymorphicPartAttributes = oldPolymorphicPart.LREFAttributes;
                m_OldGate = oldPolymorphicPart.LGate;
                // This must run before the null fallbacks below. It fills the old name maps and
                // the line IN/OUT infos, so they exist even when the part yields no parameters.
                SetOldLibraryParameterInfos(oldPolymorphicPart.GetLibraryParameterInfosAfterExpand());
                oldPolymorphicPart.GetTemplateParameterDictionaries(out m_OldTypeOfCompiler, out m_OldParamNameType, out m_OldOperationNameType, out m_OldCardinalityNameValue);
            }

            // Revert: if a part from a Gate has no attributes set, we default to empty stuff.
            if (m_OldTypeOfCompiler == null)
            {
                m_OldTypeOfCompiler = string.Empty;
            }

            if (m_OldParamNameType == null)
            {
                m_OldParamNameType = new Dictionary<string, ISplSwType>(0);
            }

            if (m_OldOperationNameType == null)
            {
                m_OldOperationNameType = new Dictionary<string, string>(0);
            }

            if (m_OldCardinalityNameValue == null)
            {
                m_OldCardinalityNameValue = new Dictionary<string, int>(0);
            }

            // This only applies when no old part was given, because SetOldLibraryParameterInfos
            // already replaces null with an empty array.
            if (m_OldLibraryParameterInfos == null)
            {
                m_OldLibraryParameterInfos = new ILibraryParameterInfo[0];
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the polymorphic part of the call to be updated.
        /// </summary>
        public IFLDNetUpdateInstructionPart OldPolymorphicPart
        {
            get
            {
                return m_OldPolymorphicPart;
            }
        }

        /// <summary>
        /// Gets the configuration, which configures the call update. That is, if a switch safety operation should be generated and in which library a target function should be search.
        /// </summary>
        public ICallUpdateConfiguration Configuration
        {
            get
            {
                return m_CallUpdateConfiguration;
            }
        }

        /// <summary>
        /// Gets the instance DB that this call refers to.
        /// </summary>
        public IFLDNetUpdateReference OldInstance
        {
            get
            {
                return m_OldInstance;
            }
        }

        /// <summary>
        /// Gets the new instance DB considering a switch safety operation.
        /// </summary>
        public IFLDNetUpdateReference NewInstance
        {
            get
            {
                return m_NewInstance;
            }

            set
            {
                m_NewInstance = value;
            }
        }

        /// <summary>
        /// Gets the new polymorphic part - either from an old part or from a new gate.
        /// </summary>
        public IFLDNetUpdateInstructionPart NewPolymorphicPart
        {
            get
            {
                return m_NewPolymorphicPart;
            }

            set
            {
                m_NewPolymorphicPart = value;
            }
        }

        /// <summary>
        /// Gets the old polymorphic part attributes.
        /// </summary>
        public IFLDPartAttributes OldPolymorphicPartAttributes
        {
            get
            {
                return m_OldPolymorphicPartAttributes;
            }
        }

        /// <summary>
        /// Gets the new polymorphic part attributes.
        /// </summary>
        public IFLDPartAttributes NewPolymorphicPartAttributes
        {
            get
            {
                return m_NewPolymorphicPartAttributes;
            }

            set
            {
                m_NewPolymorphicPartAttributes = value;
            }
        }

        /// <summary>
        /// Gets the old function block.
        /// </summary>
        public IInstruction OldInstruction
        {
            get
            {
                return m_OldInstruction;
            }
        }

        /// <summary>
        /// Gets the new function block.
        /// </summary>
        public IInstruction NewInstruction
        {
            get
            {
                return m_NewInstruction;
            }

            set
            {
                m_NewInstruction = value;
            }
        }

        /// <summary>
        /// Gets the gate of the old polymorphic part.
        /// </summary>
        public IFLDLREFGate OldGate
        {
            get
            {
                return m_OldGate;
            }
        }

        /// <summary>
        /// Gets or sets the gate of the new polymorphic part.
        /// </summary>
        public IFLDLREFGate NewGate
        {
            get
            {
                return m_NewGate;
            }

            set
            {
                m_NewGate = value;
            }
        }

        public string OldTypeOfCompiler
        {
            get
            {
                return m_OldTypeOfCompiler;
            }
        }

        public IDictionary<string, ISplSwType> OldParamNameType
        {
            get
            {
                return m_OldParamNameType;
            }
        }
        public IDictionary<string, string> OldOperationNameType
        {
            get
            {
                return m_OldOperationNameType;
            }
        }
        public IDictionary<string, int> OldCardinalityNameValue
        {
            get
            {
                return m_OldCardinalityNameValue;
            }
        }

        public ILibraryParameterInfo[] OldLibraryParameterInfos
        {
            get
            {
                return m_OldLibraryParameterInfos;
            }
        }

        /// <summary>
        /// Gets the number of values to be set for an LREF's attributes.
        /// </summary>
        public int OldTemplateValuesCount
        {
            get
            {
                return GetTemplateValuesCount(this.OldPolymorphicPartAttributes);
            }
        }

        /// <summary>
        /// Gets the number of template variables to be set for an instruction.
        /// </summary>
        public int OldTemplateVariablesCount
        {
            get
            {
                return GetTemplateVariablesCount(OldInstruction);
            }
        }

        /// <summary>
        /// Gets the number of values to be set for an LREF's attributes.
        /// </summary>
        public int NewTemplateValuesCount
        {
            get
            {
                return GetTemplateValuesCount(NewPolymorphicPartAttributes);
            }
        }

        /// <summary>
        /// Gets the number of template variables to be set for an instruction.
        /// </summary>
        public int NewTemplateVariablesCount
        {
            get
            {
                return GetTemplateVariablesCount(NewInstruction);
            }
        }

        /// <summary>
        /// Gets the new library parameter infos.
        /// </summary>
        public ILibraryParameterInfo[] NewLibraryParameterInfos
        {
            get
            {
                return m_NewLibraryParameterInfos;
            }

            set
            {
                // The setter rebuilds both name maps and the new line IN/OUT infos, so those are
                // always computed from the current array.
                SetNewLibraryParameterInfos(value);
            }
        }

        /// <summary>
        /// Gets or sets a dictionary, which connects library parameter infos with <see cref="AffectedParameterInfo"/>.
        /// </summary>
        public IDictionary<ILibraryParameterInfo, AffectedParameterInfo> NewLibraryParameterInfoToLibSpecificCallUpdateInfo
        {
            get
            {
                return m_NewLibraryParameterInfoToLibSpecificCallUpdateInfo;
            }

            set
            {
                // Assigning null resets the map to an empty dictionary, so readers never see null.
                m_NewLibraryParameterInfoToLibSpecificCallUpdateInfo = value;
                if (m_NewLibraryParameterInfoToLibSpecificCallUpdateInfo == null)
                {
                    m_NewLibraryParameterInfoToLibSpecificCallUpdateInfo = new Dictionary<ILibraryParameterInfo, AffectedParameterInfo>(0);
                }
            }
        }

        /// <summary>
        /// Gets a mapping between the library parameter info of the new instruction with the library parameter info of the old instruction.
        /// </summary>
        public IDictionary<ILibraryParameterInfo, ILibraryParameterInfo> OldLibraryParameterInfoToNewLibraryParameterInfo
        {
            get
            {
                return m_OldLibraryParameterInfoToNewLibraryParameterInfo;
            }

            set
            {
                // Assigning null resets the map to an empty dictionary, so readers never see null.
                m_OldLibraryParameterInfoToNewLibraryParameterInfo = value;
                if (m_OldLibraryParameterInfoToNewLibraryParameterInfo == null)
                {
                    m_OldLibraryParameterInfoToNewLibraryParameterInfo = new Dictionary<ILibraryParameterInfo, ILibraryParameterInfo>(0);
                }
            }
        }

        /// <summary>
        /// Gets all connections belonging to links or inner nested pins within the selection, that must not be changed and that have to be kept at the beginning of a power line.
        /// </summary>
        public IEnumerable<ParameterRelation> ConnectionNonParameterToKeepBeginning
        {
            get
            {
                return m_ConnectionNonParameterToKeepBeginning;
            }
        }

        /// <summary>
        /// Gets all connections belonging to links or inner nested pins within the selection, that must not be changed and that have to be kept at the end of a power line.
        /// </summary>
        public IEnumerable<ParameterRelation> ConnectionNonParameterToKeepEnd
        {
            get
            {
                return m_ConnectionNonParameterToKeepEnd;
            }
        }

        /// <summary>
        /// Gets connections belonging to links or inner nested pins within the selection, that must not be kept anymore and that should therefor get deleted.
        /// </summary>
        public IEnumerable<ParameterRelation> ConnectionParameterToDelete
        {
            get
            {
                return m_ConnectionParameterToDelete;
            }
        }

        /// <summary>
        /// Gets connections belonging to links or inner nested pins within the selection, that were stored locally and have to be opened at the original location.
        /// </summary>
        public IEnumerable<ParameterRelation> ConnectionParameterToOpen
        {
            get
            {
                return m_ConnectionParameterToOpen;
            }
        }

        /// <summary>
        /// Gets connections belonging to links or inner nested pins within the selection, that will get a new version of a function block.
        /// </summary>
        public IEnumerable<ParameterRelation> ConnectionParameterToUpdate
        {
            get
            {
                return m_ConnectionParameterToUpdate;
            }
        }

        /// <summary>
        /// Gets a new library parameter info of a line IN parameter. Parameterless LREFs have line In and line Out parameters.
        /// </summary>
        public ILibraryParameterInfo NewLineInParamInfo
        {
            get
            {
                return m_NewLineInParamInfo;
            }
        }

        /// <summary>
        /// Gets a new library parameter info of a line OUT parameter. Parameterless LREFs have line In and line Out parameters.
        /// </summary>
        public ILibraryParameterInfo NewLineOutParamInfo
        {
            get
            {
                return m_NewLineOutParamInfo;
            }
        }

        /// <summary>
        /// Gets an old library parameter info of a line IN parameter. Parameterless LREFs have line In and line Out parameters.
        /// </summary>
        public ILibraryParameterInfo OldLineInParamInfo
        {
            get
            {
                return m_OldLineInParamInfo;
            }
        }

        /// <summary>
        /// Gets an old library parameter info of a line OUT parameter. Parameterless LREFs have line In and line Out parameters.
        /// </summary>
        public ILibraryParameterInfo OldLineOutParamInfo
        {
            get
            {
                return m_OldLineOutParamInfo;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instruction's EN pin is true.
        /// </summary>
        public bool OldPolymorphicPartEnFlag
        {
            get
            {
                // extra variable needed to avoid Nullable<bool>-conversion error
                bool enFlag;

                // extra variable needed to avoid Nullable<bool>-conversion error
                enFlag = this.OldPolymorphicPart.EN ?? false;
                // A null EN counts as false. OldPolymorphicPart must not be null here, or this
                // throws.
                return enFlag;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instruction's ENO pin is true.
        /// </summary>
        public bool OldPolymorphicPartEnoFlag
        {
            get
            {
                // extra variable needed to avoid Nullable<bool>-conversion error
                bool enoFlag;

                // extra variable needed to avoid Nullable<bool>-conversion error
                enoFlag = this.OldPolymorphicPart.ENO ?? false;
                return enoFlag;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instruction's EN input box should be displayed.
        /// </summary>
        /// <remarks>
        /// Only intended to be used during FLD net update
        /// </remarks>
        public bool NewPolymorphicPartEnFlag
        {
            get
            {
                // This reads NewPolymorphicPart directly, so the new part must be set before this
                // flag is read or written.
                return this.NewPolymorphicPart.EN ?? false;
            }

            set
            {
                // extra variable needed to avoid Nullable<bool>-conversion error
                bool enFlag;

                // extra variable needed to avoid Nullable<bool>-conversion error
                enFlag = value;
                // A false assignment stores an explicit false, not null.
                this.NewPolymorphicPart.EN = enFlag;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instruction's ENO output box should be displayed.
        /// </summary>
        /// <remarks>
        /// Only intended to be used during FLD net update
        /// </remarks>
        public bool NewPolymorphicPartEnoFlag
        {
            get
            {
                return this.NewPolymorphicPart.ENO ?? false;
            }

            set
            {
                // extra variable needed to avoid Nullable<bool>-conversion error
                bool enoFlag;
                // extra variable needed to avoid Nullable<bool>-conversion error
                enoFlag = value;
                NewPolymorphicPart.ENO = enoFlag;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the new library parameter infos and updates lookup dictionaries containing a mapping between a library parameter info and its name.
        /// </summary>
        /// <param name="libraryParameterInfos">
        /// The library parameter infos.
        /// </param>
        private void SetNewLibraryParameterInfos(ILibraryParameterInfo[] libraryParameterInfos)
        {
            if (libraryParameterInfos == null)
            {
                libraryParameterInfos = new ILibraryParameterInfo[0];
            }

            m_NewLibraryParameterInfos = libraryParameterInfos;

            // Update the fast search dictionary for fasted access via name
            // avoids multiple string comparisons per search via switch-statement
            this.m_NewLibraryParameterNameToInfoCaseSensitive.Clear();
            foreach (ILibraryParameterInfo parameterInfo in libraryParameterInfos)
            {
                // Add throws if two parameters share the exact same name. This case-sensitive map
                // assumes unique names.
                this.m_NewLibraryParameterNameToInfoCaseSensitive.Add(parameterInfo.Name, parameterInfo);
            }

            this.m_NewLibraryParameterNameToInfoCaseInsensitive.Clear();
            foreach (ILibraryParameterInfo parameterInfo in libraryParameterInfos)
            {
                string lcName = parameterInfo.Name.ToLowerInvariant();
                // Names that differ only in case fold to the same key. The first one in array
                // order is kept and later ones are skipped, so the case-insensitive lookup returns
                // the earliest.
                if (!this.m_NewLibraryParameterNameToInfoCaseInsensitive.ContainsKey(lcName))
                {
                    this.m_NewLibraryParameterNameToInfoCaseInsensitive.Add(lcName, parameterInfo);
                }
            }

            // libraryParameterInfos was replaced by an empty array above, so it is never null
            // here. The line parameters are always computed, with EN and ENO assumed absent.
            if (libraryParameterInfos != null)
            {
                // This runs after m_NewLibraryParameterInfos is assigned, because the search reads
                // that array through NewLibraryParameterInfos.
                GetNewLineInAndLineOutLibraryParameterInfo(false, false, out m_NewLineInParamInfo, out m_NewLineOutParamInfo);
            }
            else
            {
                m_NewLineInParamInfo = m_NewLineOutParamInfo = null;
            }
        }

        /// <summary>
        /// Sets the old library parameter infos and updates lookup dictionaries containing a mapping between a library parameter info and its name.
        /// </summary>
        /// <param name="libraryParameterInfos">
        /// The library parameter infos.
        /// </param>
        private void SetOldLibraryParameterInfos(ILibraryParameterInfo[] libraryParameterInfos)
        {
            if (libraryParameterInfos == null)
            {
                libraryParameterInfos = new ILibraryParameterInfo[0];
            }

            m_OldLibraryParameterInfos = libraryParameterInfos;

            // Update the fast search dictionary for fasted access via name
            // avoids multiple string comparisons per search via switch-statement
            this.m_OldLibraryParameterNameToInfoCaseSensitive.Clear();
            foreach (ILibraryParameterInfo parameterInfo in libraryParameterInfos)
            {
                this.m_OldLibraryParameterNameToInfoCaseSensitive.Add(parameterInfo.Name, parameterInfo);
            }

            this.m_OldLibraryParameterNameToInfoCaseInsensitive.Clear();
            foreach (ILibraryParameterInfo parameterInfo in libraryParameterInfos)
            {
                // Like the new-side setter, names that differ only in case fold to the same key,
                // and the first one in array order is kept.
                string lcName = parameterInfo.Name.ToLowerInvariant();
                if (!this.m_OldLibraryParameterNameToInfoCaseInsensitive.ContainsKey(lcName))
                {
                    this.m_OldLibraryParameterNameToInfoCaseInsensitive.Add(lcName, parameterInfo);
                }
            }

            if (libraryParameterInfos != null)
            {
                // This runs after m_OldLibraryParameterInfos is assigned, because the search reads
                // it through OldLibraryParameterInfos.
                GetOldLineInAndLineOutLibraryParameterInfo(false, false, out m_OldLineInParamInfo, out m_OldLineOutParamInfo);
            }
            else
            {
                m_OldLineInParamInfo = m_OldLineOutParamInfo = null;
            }
        }

        /// <summary>
        /// Gets the number of template variables to be set for an instruction.
        /// </summary>
        /// <param name="instruction">
        /// The instruction to check.
        /// </param>
        /// <returns>
        /// The number of template variables for the instruction, or -1 if no information about this exists.
        /// </returns>
        private int GetTemplateVariablesCount(IInstruction instruction)
        {
            // -1 means "no information" and is kept distinct from 0 template variables. For
            // example, a null instruction gives -1, and an instruction with an empty array gives
            // 0.
            int ret = -1;
            if (instruction != null && instruction.TemplateParameterInfo != null)
            {
                ret = instruction.TemplateParameterInfo.Length;
            }

            return ret;
        }

        /// <summary>
        /// Gets the number of values to be set for an LREF's attributes.
        /// </summary>
        /// <param name="partAttributes">
        /// The part attributes to check.
        /// </param>
        /// <remarks>
        /// We changed the semantics of "TemplateValuesCount" so that "-1" indicates
        /// that we have no such information - to differentiate this info from the
        /// zero number of template values ("0") which is a valid value for this property.
        /// </remarks>
        /// <returns>
        /// The number of template values attached to these part attributes, or
        /// -1 if there is no such information.
        /// </returns>
        private int GetTemplateValuesCount(IFLDPartAttributes partAttributes)
        {
            // -1 means there are no attributes. Otherwise the result is the sum of the three
            // counts: for example, 1 cardinality, 2 operations and 0 types give 3.
            int ret = -1;
            if (partAttributes != null)
            {
                ret = partAttributes.NumberOfCardinalities + partAttributes.NumberOfOperations + partAttributes.NumberOfTypes;
            }

            return ret;
        }

        /// <summary>
        /// Gets line IN and line OUT library parameter infos.
        /// </summary>
        /// <param name="libParamInfos">
        /// The library parameter info list.
        /// </param>
        /// <param name="partHasEnPin">
        /// A flag indicating whether the LREF part has an EN pin.
        /// </param>
        /// <param name="partHasEnoPin">
        /// A flag indicating whether the LREF part has an ENO pin.
        /// </param>
        /// <param name="lineInParamInfo">
        /// Returns the line IN parameter info.
        /// </param>
        /// <param name="lineOutParamInfo">
        /// Returns the line OUT parameter info.
        /// </param>
        private void GetLineInAndLineOutLibraryParameterInfo(
            ILibraryParameterInfo[] libParamInfos,
            bool partHasEnPin,
            bool partHasEnoPin,
            out ILibraryParameterInfo lineInParamInfo,
            out ILibraryParameterInfo lineOutParamInfo)
        {
            lineInParamInfo = null;
            lineOutParamInfo = null;
            // When both EN and ENO are present, nothing is searched and both results stay null.
            // The part is then not handled as parameterless.
            bool partHasEnAndEnoPin = partHasEnPin && partHasEnoPin;
            if (!partHasEnAndEnoPin)
            {
                if (libParamInfos != null)
                {
                    foreach (ILibraryParameterInfo paramInfo in libParamInfos)
                    {
                        switch (paramInfo.Section)
                        {
                            case Section.INPUT:
                                // The first BOOL input in declaration order becomes line IN. The
                                // first BOOL output or result becomes line OUT. Later BOOL
                                // parameters are ignored.
                                if (lineInParamInfo == null && paramInfo.Type.TypeClass == TypeClass.BOOL)
                                {
                                    lineInParamInfo = paramInfo;
                                }

                                break;
                            case Section.OUTPUT:
                            case Section.RESULT:
                                if (lineOutParamInfo == null && paramInfo.Type.TypeClass == TypeClass.BOOL)
                                {
                                    lineOutParamInfo = paramInfo;
                                }

                                break;
                        }
                    }
                }

                // do not return the line in and line out param informations, if the specific part has a EN and an ENO. E.g. IN_RANGE has line IN and line OUT but should not be handled as parameterless
                if (partHasEnPin)
                {
                    lineInParamInfo = null;
                }

                if (partHasEnoPin)
                {
                    lineOutParamInfo = null;
                }
            }
        }

        /// <summary>
        /// Deletes the relation <paramref name="oldConnection"/> from the list <paramref name="parameterRelationsToDelete"/>.
        /// </summary>
        /// <param name="oldConnection">
        /// The source wire we want to delete from the list.
        /// </param>
        /// <param name="parameterRelationsToDelete">
        /// The list from which we want to remove the connection.
        /// </param>
        private void DeleteFromList(IFLDNetUpdatePartConnection oldConnection, IList<ParameterRelation> parameterRelationsToDelete)
        {
            // Loop over all relations we could find
            foreach (ParameterRelation relation in parameterRelationsToDelete)
            {
                // Check if this relation contains the source connection we are looking for
                if (relation.OldConnection == oldConnection)
                {
                    // The loop is left right after the removal, so the iterator is not used anymore.
                    // Please note that our implementation  relies on the fact that
                    // we have present only one ParameterRelation containing one and the
                    // same instance in OldConnection!!
                    parameterRelationsToDelete.Remove(relation);
                    // Return at once, before the enumerator advances over the changed list.
                    return;
                }
            }
        }

        /// <summary>
        /// Deletes the old connection given by a parameter from all existing lists.
        /// </summary>
        /// <param name="conToRemoveFromLists">
        /// The connection to remove from all connection lists.
        /// </param>
        private void DeleteFromLists(IFLDNetUpdatePartConnection conToRemoveFromLists, ConnectionListIdentifier listIdentifier, bool removeParameterInfoFromAllOtherLists)
        {
            // The non-short-circuit & evaluates both operands, but the result is the same as &&.
            // Nothing is removed when the connection is null or the caller asked to keep other
            // lists untouched. A null old connection is allowed for updates, and it must not reach
            // the removal methods, because they throw on null.
            if (conToRemoveFromLists != null & removeParameterInfoFromAllOtherLists)
            {
                if ((listIdentifier & ConnectionListIdentifier.ConnectionParameterToKeepBeginning) == ConnectionListIdentifier.ConnectionParameterToKeepBeginning)
                {
                    RemoveConnectionNonParameterToKeepBeginning(conToRemoveFromLists);
                }

                if ((listIdentifier & ConnectionListIdentifier.ConnectionParameterToDelete) == ConnectionListIdentifier.ConnectionParameterToDelete)
                {
                    this.DeleteConnectionParameterToDelete(conToRemoveFromLists);
                }

                if ((listIdentifier & ConnectionListIdentifier.ConnectionParameterToOpen) == ConnectionListIdentifier.ConnectionParameterToOpen)
                {
                    this.DeleteConnectionParameterToOpen(conToRemoveFromLists);
                }

                if ((listIdentifier & ConnectionListIdentifier.ConnectionParameterToUpdate) == ConnectionListIdentifier.ConnectionParameterToUpdate)
                {
                    this.DeleteConnectionParameterToUpdate(conToRemoveFromLists);
                }

                if ((listIdentifier & ConnectionListIdentifier.ConnectionParameterToKeepEnd) == ConnectionListIdentifier.ConnectionParameterToKeepEnd)
                {
                    RemoveConnectionNonParameterToKeepEnd(conToRemoveFromLists);
                }
            }
        }

        /// <summary>
        /// Adds a connection into a given connection list
        /// </summary>
        /// <param name="connectionParameterList">
        /// The connection list the wire should be added to.
        /// </param>
        /// <param name="oldConnection">
        /// The source connection.
        /// </param>
        /// <param name="oldLibraryParameterInfo">
        /// the library information of the source connection.
        /// </param>
        /// <param name="newLibraryParameterInfo">
        /// the library information of the destination connection.
        /// </param>
        /// <param name="updateInformationFlowInWire">
        /// Indicates, that the wire is the information flow wire of the parameter relation.
        /// </param>
        /// <param name="removeSingleContact">
        /// Indicates, that the wire is a single contact and should get removed
        /// </param>
        /// <param name="removeSingleCoil">
        /// Indicates, that the wire is a single coil and should get removed
        /// </param>
        static private void AddConnectionToList(IList<ParameterRelation> connectionParameterList, IFLDNetUpdatePartConnection oldConnection, ILibraryParameterInfo oldLibraryParameterInfo, ILibraryParameterInfo newLibraryParameterInfo, bool? updateInformationFlowInWire = null, bool? removeSingleContact = null, bool? removeSingleCoil = null, AffectedParameterInfo affectedParameterInfo = null, bool? insertSingleContact = null, bool? insertSingleCoil = null, int? powerlineIndex = null, bool? addToPowerline = null, bool? addShortWireAndReference = null)
        {
            // Search for the given key and check if we have to update an existing List-Entry
            // we don't have to .Remove() the ParameterRelation from the list, since the returned reference
            // let us change the value in  the list.
            // The get will (literally) return a reference so we are working with the object stored in the list
            ParameterRelation existingConnectionParameterLinked = null;
            // A relation is reused if it holds the same old connection instance, or else the same
            // new library parameter info. Both checks use reference equality, and the first match
            // wins. This lets an update entry that has no old connection still be found and
            // amended through its new parameter.
            foreach (ParameterRelation parameterRelation in connectionParameterList)
            {
                if (oldConnection != null
                    && oldConnection == parameterRelation.OldConnection)
                {
                    existingConnectionParameterLinked = parameterRelation;
                    break;
                }
                else if (newLibraryParameterInfo != null
                    && newLibraryParameterInfo == parameterRelation.NewLibraryParameterInfo)
                {
                    existingConnectionParameterLinked = parameterRelation;
                    break;
                }
            }

            // No match by old connection or new parameter, so a fresh relation is created with all
            // flags false and a powerline index of -1. The optional arguments below then overwrite
            // only what the caller actually passed.
            if (existingConnectionParameterLinked == null)
            {
                // we need a CL-Side Parameter Relation since we have no valid one at the moment.
                existingConnectionParameterLinked = new ParameterRelation(oldConnection, oldLibraryParameterInfo, newLibraryParameterInfo, false, false, false, null, false, false, -1);
                connectionParameterList.Add(existingConnectionParameterLinked);
            }

            // Each non-null argument replaces the stored value. A null argument leaves the stored
            // value as it is, so a later call can never clear a field back to null.
            if (oldConnection != null
                && existingConnectionParameterLinked.OldConnection != oldConnection)
            {
                existingConnectionParameterLinked.OldConnection = oldConnection;
            }

            if (oldLibraryParameterInfo != null
                && existingConnectionParameterLinked.OldLibraryParameterInfo != oldLibraryParameterInfo)
            {
                existingConnectionParameterLinked.OldLibraryParameterInfo = oldLibraryParameterInfo;
            }

            if (newLibraryParameterInfo != null
                && existingConnectionParameterLinked.NewLibraryParameterInfo != newLibraryParameterInfo)
            {
                existingConnectionParameterLinked.NewLibraryParameterInfo = newLibraryParameterInfo;
            }

            // Every nullable flag is applied only when it has a value. A repeated call that passes
            // only some flags keeps the values set by earlier calls.
            if (updateInformationFlowInWire != null)
            {
                existingConnectionParameterLinked.UpdateInformationFlowInWire = updateInformationFlowInWire.Value;
            }

            if (removeSingleContact != null)
            {
                existingConnectionParameterLinked.RemoveSingleContact = removeSingleContact.Value;
            }

            if (removeSingleCoil != null)
            {
                existingConnectionParameterLinked.RemoveSingleCoil = removeSingleCoil.Value;
            }

            if (affectedParameterInfo != null)
            {
                existingConnectionParameterLinked.AffectedParameterInfo = affectedParameterInfo;
            }

            if (insertSingleContact != null)
            {
                existingConnectionParameterLinked.InsertSingleContact = insertSingleContact.Value;
            }

            if (insertSingleCoil != null)
            {
                existingConnectionParameterLinked.InsertSingleCoil = insertSingleCoil.Value;
            }

            if (powerlineIndex != null)
            {
                existingConnectionParameterLinked.PowerlineIndex = powerlineIndex.Value;
            }

            if (addToPowerline != null)
            {
                existingConnectionParameterLinked.AddToPowerline = addToPowerline.Value;
            }

            if (addShortWireAndReference != null)
            {
                existingConnectionParameterLinked.AddShortWireAndReference = addShortWireAndReference.Value;
            }
        }

        /// <summary>
        /// Gets a new library parameter info by its name.
        /// </summary>
        /// <param name="parameterName">
        /// The name of the library parameter info.
        /// </param>
        /// <param name="serachCaseInsensitiveToo">Tells if you want to get a case-insensitive hit if no case-sensitive hit was possible.
        /// </param>
        /// <returns>
        /// The library parameter info.
        /// </returns>
        public ILibraryParameterInfo GetNewLibraryParameterInfoByName(string parameterName, bool serachCaseInsensitiveToo)
        {
            ILibraryParameterInfo libParamInfo;

            // The exact-case match is tried first. The lowercase map is only a fallback when the
            // caller allows it. A null name makes TryGetValue throw.
            if (!this.m_NewLibraryParameterNameToInfoCaseSensitive.TryGetValue(parameterName, out libParamInfo))
            {
                // The returned value is null when neither lookup hits.
                if (!serachCaseInsensitiveToo || !this.m_NewLibraryParameterNameToInfoCaseInsensitive.TryGetValue(parameterName.ToLowerInvariant(), out libParamInfo))
                {
                    libParamInfo = null;
                }
            }

            return libParamInfo;
        }

        /// <summary>
        /// Gets an old library parameter info by its name.
        /// </summary>
        /// <param name="parameterName">
        /// The name of the library parameter info.
        /// </param>
        /// <param name="serachCaseInsensitiveToo">Tells if you want to get a case-insensitive hit if no case-sensitive hit was possible.
        /// </param>
        /// <returns>
        /// The library parameter info.
        /// </returns>
        public ILibraryParameterInfo GetOldLibraryParameterInfoByName(string parameterName, bool serachCaseInsensitiveToo)
        {
            ILibraryParameterInfo libParamInfo;

            // The exact-case match is tried first. The lowercase fallback is used only when
            // serachCaseInsensitiveToo is true.
            if (!this.m_OldLibraryParameterNameToInfoCaseSensitive.TryGetValue(parameterName, out libParamInfo))
            {
                // The returned value is null when neither lookup hits.
                if (!serachCaseInsensitiveToo || !this.m_OldLibraryParameterNameToInfoCaseInsensitive.TryGetValue(parameterName.ToLowerInvariant(), out libParamInfo))
                {
                    libParamInfo = null;
                }
            }

            return libParamInfo;
        }

        /// <summary>
        /// Gets the connection to update.
        /// </summary>
        /// <returns>
        /// The library parameter information to check for update.
        /// </returns>
        public IDictionary<ILibraryParameterInfo, ParameterRelation> GetConnectionParameterToUpdateNewLibParamToParameterRelation()
        {
            // The capacity comes from the list's current count, which is equal to the number of
            // relations added below.
            IDictionary<ILibraryParameterInfo, ParameterRelation> libParamToConTypes = new Dictionary<ILibraryParameterInfo, ParameterRelation>(m_ConnectionParameterToUpdate.Count);

            if (this.ConnectionParameterToUpdate != null)
            {
                foreach (ParameterRelation parameterRelation in m_ConnectionParameterToUpdate)
                {
                    // Add throws if two update relations share the same new parameter info.
                    // AddConnectionToList merges entries with the same new info, which normally
                    // prevents this. Relations without a new parameter info are skipped.
                    if (parameterRelation.NewLibraryParameterInfo == null)
                    {
                        continue;
                    }

                    libParamToConTypes.Add(parameterRelation.NewLibraryParameterInfo, parameterRelation);
                }
            }

            return libParamToConTypes;
        }

        /// <summary>
        /// Gets a new line IN and a new line OUT library parameter info.
        /// </summary>
        /// <param name="partHasEnPin">Indicates, that the part has a EN pin (the local wire may be covered by an EN-Box)</param>
        /// <param name="partHasEnoPin">Indicates, that the part has a ENO pin (the local wire may be covered by an ENO-Box)</param>
        /// <param name="lineInParamInfo">
        /// Returns the line IN parameter info.
        /// </param>
        /// <param name="lineOutParamInfo">
        /// Returns the line OUT parameter info.
        /// </param>
        public void GetNewLineInAndLineOutLibraryParameterInfo(bool partHasEnPin, bool partHasEnoPin, out ILibraryParameterInfo lineInParamInfo, out ILibraryParameterInfo lineOutParamInfo)
        {
            GetLineInAndLineOutLibraryParameterInfo(this.NewLibraryParameterInfos, partHasEnPin, partHasEnoPin, out lineInParamInfo, out lineOutParamInfo);
        }

        /// <summary>
        /// Gets an old line IN and a old line OUT library parameter info.
        /// </summary>
        /// <param name="partHasEnPin">Indicates, that the part has a EN pin (the local wire may be covered by an EN-Box)</param>
        /// <param name="partHasEnoPin">Indicates, that the part has a ENO pin (the local wire may be covered by an ENO-Box)</param>
        /// <param name="lineInParamInfo">
        /// Returns the line IN parameter info.
        /// </param>
        /// <param name="lineOutParamInfo">
        /// Returns the line OUT parameter info.
        /// </param>
        public void GetOldLineInAndLineOutLibraryParameterInfo(bool partHasEnPin, bool partHasEnoPin, out ILibraryParameterInfo lineInParamInfo, out ILibraryParameterInfo lineOutParamInfo)
        {
            GetLineInAndLineOutLibraryParameterInfo(this.OldLibraryParameterInfos, partHasEnPin, partHasEnoPin, out lineInParamInfo, out lineOutParamInfo);
        }

        /// <summary>
        /// Gets new signature informations
        /// </summary>
        /// <param name="newParameterConnections">new parameter connections - maybe null - if not, must be 1:1 for new signature</param>
        /// <returns>The update information per new library parameter info.</returns>
        public IDictionary<ILibraryParameterInfo, NewConnectionUpdateInfo> GetNewConnectionUpdateInfos(IList<IFLDNetUpdatePartConnection> newParameterConnections)
        {
            IDictionary<ILibraryParameterInfo, NewConnectionUpdateInfo> rest = new Dictionary<ILibraryParameterInfo, NewConnectionUpdateInfo>();
            ILibraryParameterInfo newLineInParamInfo;
            ILibraryParameterInfo newLineOutParamInfo;
            // EN and ENO are read from the new part when one is set, or else from the old part. A
            // missing value counts as false. With both pins present, no new parameter is flagged
            // as line IN or OUT.
            GetNewLineInAndLineOutLibraryParameterInfo(this.NewPolymorphicPart == null? this.OldPolymorphicPart.EN ?? false: this.NewPolymorphicPart.EN ?? false, this.NewPolymorphicPart == null ? this.OldPolymorphicPart.ENO ?? false : this.NewPolymorphicPart.ENO ?? false, out newLineInParamInfo, out newLineOutParamInfo);
            // NewLibraryParameterInfos is null until the setter has run, so an empty array is used
            // and the result is then empty.
            ILibraryParameterInfo[] newInfos = NewLibraryParameterInfos ?? new ILibraryParameterInfo[0];

            IDictionary<ILibraryParameterInfo, ParameterRelation> updates = GetConnectionParameterToUpdateNewLibParamToParameterRelation();

            for (int i = 0; i < newInfos.Length; i++)
            {
                ILibraryParameterInfo newInfo = newInfos[i];
                ParameterRelation relation = null;

                if (updates.ContainsKey(newInfo))
                {
                    relation = updates[newInfo];
                }

                // An affected-parameter info stored on the update relation takes precedence over
                // the per-parameter map.
                AffectedParameterInfo affectedParameterInfo = relation == null? null: relation.AffectedParameterInfo;
                if (affectedParameterInfo == null)
                {
                    // TryGetValue leaves affectedParameterInfo null when the map has no entry.
                    this.NewLibraryParameterInfoToLibSpecificCallUpdateInfo.TryGetValue(newInfo, out affectedParameterInfo);
                }

                // newParameterConnections is indexed by the same position i as the new signature.
                // A non-null list must therefore have at least as many entries as newInfos, or
                // this throws. For example, with 3 new parameters, the list needs indices 0 to 2.
                rest.Add(newInfo, new NewConnectionUpdateInfo(newInfo, relation, affectedParameterInfo, newInfo == newLineInParamInfo, newInfo == newLineOutParamInfo, newParameterConnections == null? null: newParameterConnections[i]));
            }

            return rest;
        }
        /// <summary>
        /// Add a connection which must not be touched in the result
        /// </summary>
        /// <param name="connectionToKeepAtEnd">wire to keep at end</param>
        public void AddConnectionNonParameterToKeepEnd(IFLDNetUpdatePartConnection connectionToKeepAtEnd)
        {
            if (connectionToKeepAtEnd == null)
            {
                throw new System.ArgumentNullException("connectionToKeepAtEnd");
            }

            AddConnectionToList(this.m_ConnectionNonParameterToKeepEnd, connectionToKeepAtEnd, null, null);
            // Each Add method removes the connection from every other list after adding it. This
            // keeps a connection in at most one category. The flag set passed here names all the
            // lists except the one just added to.
            DeleteFromLists(connectionToKeepAtEnd, ConnectionListIdentifier.ConnectionParameterToDelete | ConnectionListIdentifier.ConnectionParameterToKeepBeginning | ConnectionListIdentifier.ConnectionParameterToOpen | ConnectionListIdentifier.ConnectionParameterToUpdate, true);
        }

        /// <summary>
        /// Remove a wire which must not be touched from the list of DontTouch connections.
        /// </summary>
        /// <param name="connectionToKeepAtBeginning">wire to remove from the DontTouch list</param>
        public void RemoveConnectionNonParameterToKeepBeginning(IFLDNetUpdatePartConnection connectionToKeepAtBeginning)
        {
            if (connectionToKeepAtBeginning == null)
            {
                throw new System.ArgumentNullException("connectionToKeepAtBeginning");
            }

            this.DeleteFromList(connectionToKeepAtBeginning, this.m_ConnectionNonParameterToKeepBeginning);
        }

        public void AddConnectionNonParameterToKeepBeginning(IFLDNetUpdatePartConnection connectionToKeepAtBeginning, int? powerlineIndex = null, bool? addToPowerline = null, bool? addShortWireAndReference = null)
        {
            if (connectionToKeepAtBeginning == null)
            {
                throw new System.ArgumentNullException("connectionToKeepAtBeginning");
            }

            // Only the powerline options are forwarded. Both library infos are null, because kept
            // connections belong to no parameter.
            AddConnectionToList(this.m_ConnectionNonParameterToKeepBeginning, connectionToKeepAtBeginning, null, null, powerlineIndex:powerlineIndex, addToPowerline:addToPowerline, addShortWireAndReference:addShortWireAndReference);
            DeleteFromLists(connectionToKeepAtBeginning, ConnectionListIdentifier.ConnectionParameterToDelete | ConnectionListIdentifier.ConnectionParameterToOpen | ConnectionListIdentifier.ConnectionParameterToUpdate | ConnectionListIdentifier.ConnectionParameterToKeepEnd, true);
        }

        /// <summary>
        /// Remove a wire which must not be touched from the list of DontTouch connections.
        /// </summary>
        /// <param name="connectionToKeepAtEnd">wire to remove from the DontTouch list</param>
        public void RemoveConnectionNonParameterToKeepEnd(IFLDNetUpdatePartConnection connectionToKeepAtEnd)
        {
            if (connectionToKeepAtEnd == null)
            {
                throw new System.ArgumentNullException("connectionToKeepAtEnd");
            }

            this.DeleteFromList(connectionToKeepAtEnd, this.m_ConnectionNonParameterToKeepEnd);
        }

        /// <summary>
        /// Adds a connection into the list connections which should be deleted
        /// </summary>
        /// <param name="oldConnection">
        /// The connection which should be deleted.
        /// </param>
        /// <param name="oldLibraryParameterInfo">
        /// the library information of the old connection.
        /// </param>
        /// <param name="newLibraryParameterInfo">
        /// the library information of the new connection.
        /// </param>
        /// <param name="removeParameterInfoFromAllOtherLists">
        /// If true, the relation will get removed from all other connection lists.
        /// </param>
        public void AddConnectionParameterToDelete(IFLDNetUpdatePartConnection oldConnection, ILibraryParameterInfo oldLibraryParameterInfo, ILibraryParameterInfo newLibraryParameterInfo, bool removeParameterInfoFromAllOtherLists = true)
        {
            if (oldConnection == null)
            {
                throw new System.ArgumentNullException("oldConnection");
            }

            AddConnectionToList(m_ConnectionParameterToDelete, oldConnection, oldLibraryParameterInfo, newLibraryParameterInfo);
            // removeParameterInfoFromAllOtherLists may be false. In that case the connection can
            // also remain in another list, which breaks the one-list rule the other Add methods
            // keep.
            DeleteFromLists(oldConnection, ConnectionListIdentifier.ConnectionParameterToKeepBeginning | ConnectionListIdentifier.ConnectionParameterToOpen | ConnectionListIdentifier.ConnectionParameterToUpdate | ConnectionListIdentifier.ConnectionParameterToKeepEnd, removeParameterInfoFromAllOtherLists);
        }

        /// <summary>
        /// Removes a connection from the list connections which should be deleted
        /// </summary>
        /// <param name="oldConnection">
        /// The connection which should not deleted anymore - e.g. should be stored.
        /// </param>
        public void DeleteConnectionParameterToDelete(IFLDNetUpdatePartConnection oldConnection)
        {
            if (oldConnection == null)
            {
                throw new System.ArgumentNullException("oldConnection");
            }

            DeleteFromList(oldConnection, this.m_ConnectionParameterToDelete);
        }

        /// <summary>
        /// Adds a connection into the list connections which should be opened
        /// </summary>
        /// <param name="oldConnection">
        ///  The connection to open.
        /// </param>
        /// <param name="oldLibraryParameterInfo">
        /// the library information of the old connection.
        /// </param>
        /// <param name="newLibraryParameterInfo">
        /// the library information of the new connection.
        /// </param>
        public void AddConnectionParameterToOpen(IFLDNetUpdatePartConnection oldConnection, ILibraryParameterInfo oldLibraryParameterInfo, ILibraryParameterInfo newLibraryParameterInfo)
        {
            if (oldConnection == null)
            {
                throw new System.ArgumentNullException("oldConnection");
            }

            // Opening always removes the connection from every other list.
            AddConnectionToList(m_ConnectionParameterToOpen, oldConnection, oldLibraryParameterInfo, newLibraryParameterInfo);
            DeleteFromLists(oldConnection, ConnectionListIdentifier.ConnectionParameterToKeepBeginning | ConnectionListIdentifier.ConnectionParameterToDelete | ConnectionListIdentifier.ConnectionParameterToUpdate | ConnectionListIdentifier.ConnectionParameterToKeepEnd, true);
        }

        /// <summary>
        /// Removes a connection from the list connections which should be opened
        /// </summary>
        /// <param name="oldConnection">
        /// The connection which should not be opened anymore.
        /// </param>
        public void DeleteConnectionParameterToOpen(IFLDNetUpdatePartConnection oldConnection)
        {
            if (oldConnection == null)
            {
                throw new System.ArgumentNullException("oldConnection");
            }

            DeleteFromList(oldConnection, this.m_ConnectionParameterToOpen);
        }

        /// <summary>
        /// Adds a connection into the list connections which should be updated
        /// </summary>
        /// <param name="oldConnection">
        /// The connection which must be updated
        /// </param>
        /// <param name="oldLibraryParameterInfo">
        /// the library information of the old connection.
        /// </param>
        /// <param name="newLibraryParameterInfo">
        /// the library information of the new connection.
        /// </param>
        /// <param name="removeParameterInfoFromAllOtherLists">
        /// If true, the relation will get removed from all other connection lists.
        /// </param>
        /// <param name="updateInformationFlowInWire">
        /// Indicates, that the wire is the information flow wire of the parameter relation.
        /// </param>
        /// <param name="removeSingleContact">
        /// Indicates, that the wire is a single contact and should get removed
        /// </param>
        /// <param name="removeSingleCoil">
        /// Indicates, that the wire is a single coil and should get removed
        /// </param>
        public void AddConnectionParameterToUpdate(IFLDNetUpdatePartConnection oldConnection, ILibraryParameterInfo oldLibraryParameterInfo, ILibraryParameterInfo newLibraryParameterInfo, bool removeParameterInfoFromAllOtherLists = true, bool? updateInformationFlowInWire = null, bool? removeSingleContact = null, bool? removeSingleCoil = null, AffectedParameterInfo affectedParameterInfo = null, bool? insertSingleContact = null, bool? insertSingleCoil = null, int? powerlineIndex = null)
        {
            // At least one of these keys is needed, so AddConnectionToList can find or create the
            // relation.
            if (oldConnection == null && newLibraryParameterInfo == null)
            {
                throw new ArgumentException("oldConnection and newLibraryParameterInfo can't be null at the same time!");
            }

            AddConnectionToList(m_ConnectionParameterToUpdate, oldConnection, oldLibraryParameterInfo, newLibraryParameterInfo, updateInformationFlowInWire, removeSingleContact, removeSingleCoil, affectedParameterInfo, insertSingleContact, insertSingleCoil, powerlineIndex);
            // oldConnection may be null here when only a new parameter is given. DeleteFromLists
            // skips the removal in that case.
            DeleteFromLists(oldConnection, ConnectionListIdentifier.ConnectionParameterToDelete | ConnectionListIdentifier.ConnectionParameterToOpen | ConnectionListIdentifier.ConnectionParameterToKeepBeginning | ConnectionListIdentifier.ConnectionParameterToKeepEnd, removeParameterInfoFromAllOtherLists);
        }

        /// <summary>
        /// Removes a wire from the update list
        /// </summary>
        /// <param name="oldConnection">
        /// The connection which updating should be stopped.
        /// </param>
        public void DeleteConnectionParameterToUpdate(IFLDNetUpdatePartConnection oldConnection)
        {
            if (oldConnection == null)
            {
                throw new System.ArgumentNullException("oldConnection");
            }

            DeleteFromList(oldConnection, this.m_ConnectionParameterToUpdate);
        }
        #endregion Methods
    }
}
