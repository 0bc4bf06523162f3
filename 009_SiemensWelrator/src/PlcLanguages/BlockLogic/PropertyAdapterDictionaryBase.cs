/*
 * Builds, caches and hands out property adapters for one block business-logic object, keyed by
 * attribute name, and keeps their read-only state in step with the block. The indexer goes to
 * GetOrCreatePropertyAdapter, which returns a cached adapter or builds one from a large switch
 * over known names, caches it, adds its name to the advertised Properties list and applies the
 * current read-only state. TryGetAdapter and the change-notification helpers only look up adapters
 * that already exist. A nesting counter drives SetReadOnly, which pushes the flag to every cached
 * adapter and, depending on the block's programming language, to a sibling business logic found by
 * id. Derived classes use the protected helpers to add or remove adapters, re-sync read-only
 * states and turn model attribute changes into notifications on cached adapters.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic {
	/// <summary>
	/// PropertyAdapterDictionaryBase
	/// </summary>
	internal abstract class PropertyAdapterDictionaryBase : IIecplPropertyContainer, Siemens.Automation.Basics.DataBinding.IPropertyContainer, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, Siemens.Automation.Basics.DataBinding.IPropertyAdapter>>, System.Collections.IEnumerable {
		/// <summary>
		/// Cache of created adapters keyed by the exact name they were requested under; aliases
		/// such as "BlockType" and "DosType" therefore end up as two separate entries holding
		/// separate adapter instances.
		/// </summary>
		private readonly Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, Siemens.Automation.Basics.DataBinding.IPropertyAdapter> m_Adapters;

		/// <summary>
		/// Names the container advertises through Properties; it starts with the fixed list from
		/// the constructor and grows whenever GetOrCreatePropertyAdapter creates an adapter for a
		/// name not yet listed, and nothing here removes entries, not even Clear.
		/// </summary>
		private readonly System.Collections.Generic.List<string> m_PropertyNames;

		private readonly IBlockBase m_BlockBL;

		/// <summary>
		/// Number of SetReadOnly(true) calls not yet matched by SetReadOnly(false); any value above
		/// zero means the container is read-only.
		/// </summary>
		private int m_ReadOnly;

		/// <summary>
		/// Used for working-context queries such as IsInsideLibraryEnvironment; defaults to the
		/// shared utilities instance when the constructor gets null.
		/// </summary>
		private readonly Siemens.Welrator.PlcLanguages.Utilities.IIecplFacade m_IecplFacade;

		private readonly Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionFacade m_CoreExtensionFacade;

		protected IBlockBase BlockBL {
			get {
				return m_BlockBL;
			}
		}

		/// <summary>
		/// Exposes the live cache itself, so derived classes that read or change it bypass the
		/// name-list and read-only bookkeeping done in GetOrCreatePropertyAdapter.
		/// </summary>
		protected Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, Siemens.Automation.Basics.DataBinding.IPropertyAdapter> Dictionary {
			get {
				return m_Adapters;
			}
		}

		/// <summary>
		/// Filters the cached values lazily on each enumeration, so it includes adapters added
		/// after the sequence was obtained; cached adapters that do not implement
		/// IPropertyAdapterExtend are left out.
		/// </summary>
		protected System.Collections.Generic.IEnumerable<IPropertyAdapterExtend> PropertyAdapterExtends => System.Linq.Enumerable.OfType<IPropertyAdapterExtend>(Dictionary.Values);

		protected bool IsFailsafeBlock {
			get {
				// True only for the FailsafeUser and FailsafeSystem kinds; the block object must
				// also implement IIECPLObject, since the cast throws otherwise.
				Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind kind = ((IIECPLObject)BlockBL).Kind;
				return kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FailsafeUser || kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FailsafeSystem;
			}
		}

		protected Siemens.Welrator.PlcLanguages.Utilities.IIecplFacade IecplFacade {
			get {
				return m_IecplFacade;
			}
		}

		/// <summary>
		/// Always the shared singleton; the constructor offers no way to pass a different one.
		/// </summary>
		protected Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionFacade CoreFacade {
			get {
				return m_CoreExtensionFacade;
			}
		}

		/// <summary>
		/// Order matters: facades and block are set and the cache and name list exist before
		/// IsReadOnlyFromType and SetReadOnly run, because SetReadOnly reads BlockBL.Language and
		/// walks the cache. The cache is still empty at that point, so locking a CPU DB here only
		/// sets the counter to 1 and forwards the flag to the sibling business logic for the
		/// block's language; adapters created later pick the state up through UpdateReadOnlyState.
		/// </summary>
		protected PropertyAdapterDictionaryBase(IBlockBase block, Siemens.Welrator.PlcLanguages.Utilities.IIecplFacade iecplFacade = null) {
			m_IecplFacade = iecplFacade ?? Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance;
			m_CoreExtensionFacade = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance;
			m_BlockBL = block;
			m_Adapters = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, Siemens.Automation.Basics.DataBinding.IPropertyAdapter>();
			// These are names a consumer may list, not adapters that already exist; each adapter
			// is built only on its first request.
			m_PropertyNames = new System.Collections.Generic.List<string> {
				"PlcLanguages.BlockLogic.CodeBlock.IecCheck",
				"PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber",
				"PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType",
				"PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked",
				"PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS",
				"PlcLanguages.BlockLogic.CodeBlock.OBInterfaceType",
				"PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing",
				"PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling",
				"PlcLanguages.BlockLogic.DataBlock.IsPLCDB",
				"PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability",
				"PlcLanguages.BlockLogic.Block.EnableVariableReadback",
				"PlcLanguages.BlockLogic.Block.BlockAppearance",
				"PlcLanguages.BlockLogic.Block.Supervisions",
				"PlcLanguages.BlockLogic.Block.AssignedProDiagFB",
				"PlcLanguages.BlockLogic.Block.IsActivated",
				"PlcLanguages.BlockLogic.Block.VolatileSize",
				"PlcLanguages.BlockLogic.Block.RemainingVolatileSize",
				"PlcLanguages.BlockLogic.Block.RetainEnabled",
				"PlcLanguages.BlockLogic.Block.RetainSize",
				"PlcLanguages.BlockLogic.Block.RemainingRetainSize",
				"PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType",
				"PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockLowerBound",
				"PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound",
				"PlcLanguages.BlockLogic.Block.OrganizationBlockData",
				"PlcLanguages.BlockLogic.Block.LoadableBinaries",
				"PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData",
				"PlcLanguages.BlockLogic.Block.LowLatency",
				"PlcLanguages.BlockLogic.CodeBlock.WriteProtection",
				"PlcLanguages.BlockLogic.CodeBlock.Simulation",
				"PlcLanguages.BlockLogic.CodeBlock.VirtualPlc",
				"PlcLanguages.BlockLogic.CodeBlock.LibraryConformance",
				"PlcLanguages.BlockLogic.Block.OfSystemLibVersion",
				"PlcLanguages.BlockLogic.Block.OfSystemLibElement",
				"ExtraIcon",
				"FullName",
				"PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName",
				"PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass",
				"PlcLanguages.BlockLogic.Block.OpnsUIntPip",
				"PlcLanguages.BlockLogic.Block.TransformationDBNumber",
				"PlcLanguages.BlockLogic.Block.Priority",
				"PlcLanguages.BlockLogic.Block.TaskGroupName",
				"PlcLanguages.BlockLogic.Block.MaxBufferedEvents",
				"PlcLanguages.BlockLogic.Block.ReportEvents",
				"PlcLanguages.BlockLogic.Block.TimeError",
				"PlcLanguages.BlockLogic.Block.Threshold",
				"PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns",
				"PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns",
				"PlcLanguages.BlockLogic.PlusCodeBlock.IsochronApplicationCycle",
				"PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum",
				"PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime",
				"PlcLanguages.BlockLogic.Block.TimeOfDayStartDate",
				"PlcLanguages.BlockLogic.Block.TimeOfDayTimeOfDay",
				"PlcLanguages.BlockLogic.Block.TimeOfDayLocalSystem",
				"PlcLanguages.BlockLogic.Block.TimeOfDayExecution",
				"PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleTime",
				"PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromOPCUA",
				"PlcLanguages.BlockLogic.Block.SMC.CyclicCycleTime",
				"PlcLanguages.BlockLogic.Block.SMC.SyncCycleTime",
				"PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleFactorOpns",
				"PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIO",
				"PlcLanguages.BlockLogic.Block.SMC.DistributedIOAsString",
				"PlcLanguages.BlockLogic.Block.SMC.EventTypeAsOBDataExchangeMode",
				"Siemens.Simatic.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.SetFlagAutomatically",
				"Siemens.Simatic.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.MonitorArrayLimits",
				"Siemens.Simatic.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.CreateExtendedDebug",
				"PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber",
				"PlcLanguages.BlockLogic.Block.SMC.LahMaxCycleLoad",
				"PlcLanguages.BlockLogic.Block.SMC.LahCore",
				"PlcLanguages.BlockLogic.Block.SMC.CamCore",
				"PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromWebserver",
				"PlcLanguages.BlockLogic.Block.SMC.MotionTasks"
			};
			// The retentivity name is advertised only while the feature switch is on, and the
			// switch is read once, at construction.
			if (BlockUtil.IsRetentivityFeatureEnabled()) {
				m_PropertyNames.Add("PlcLanguages.BlockLogic.Block.Retentivity");
			}
			if (IsReadOnlyFromType()) {
				SetReadOnly(true);
			}
		}

		/// <summary>
		/// Counted lock: only the transitions from 0 to 1 and from 1 to 0 reach the adapters, and
		/// nested calls merely move the counter. Example: true, true, false leaves the counter at 1
		/// with nothing pushed after the first call; a second false brings it to 0 and pushes false
		/// to every cached IIecplPropertyAdapter and to the sibling business logic.
		/// </summary>
		public void SetReadOnly(bool readOnly) {
			if (readOnly) {
				m_ReadOnly++;
			} else {
				// A release at zero is ignored, so the counter never goes negative.
				if (m_ReadOnly == 0) {
					return;
				}
				m_ReadOnly--;
			}
			// Past this check the counter is exactly 1 after a lock or exactly 0 after a release,
			// so isReadOnly on the next line is true exactly in the lock case.
			if (readOnly ? m_ReadOnly != 1 : m_ReadOnly != 0) {
				return;
			}
			bool isReadOnly = m_ReadOnly == 1;
			// Iterates over a snapshot array of the values, so a change to the cache during an
			// adapter's SetReadOnly does not disturb the loop; adapters that are not
			// IIecplPropertyAdapter keep their own state.
			foreach (Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter in Siemens.Automation.Basics.Collections.Generic.GenericCollectionExtensions.ToArray(Dictionary.Values)) {
				(adapter as IIecplPropertyAdapter)?.SetReadOnly(isReadOnly);
			}
			// The sibling business logic that also receives the flag is chosen by language: one id
			// for GRAPH and GRAPH_SEQUENCE, one for BRIVOBEX, LAD and FBD, one for ProDiag; any
			// other language forwards nothing.
			Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = BlockBL.Language;
			if (language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.GRAPH || language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.GRAPH_SEQUENCE) {
				ForwardReadOnly("GraphBlockLogic.GraphBusinessLogicFactory", isReadOnly);
			} else if (language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX || language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD || language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.FBD) {
				ForwardReadOnly("BRIVOBEXEditor.BRIVOBEXBusinessLogicFactory", isReadOnly);
			} else if (language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.ProDiag) {
				ForwardReadOnly("ProDIAG.OperandSupervision.ProDIAGBLFactory", isReadOnly);
			}
		}

		/// <summary>
		/// Reflects the counter only; individual adapters can still be read-only for other reasons,
		/// such as online data or an object state that cannot be edited.
		/// </summary>
		public bool IsReadOnly => m_ReadOnly > 0;

		/// <summary>
		/// Lookup only: goes through GetPropertyAdapter, so it never builds an adapter and returns
		/// null for a name nothing has requested yet, unlike the indexer.
		/// </summary>
		public Siemens.Automation.Basics.DataBinding.IPropertyAdapter TryGetAdapter(string attributeName) {
			return GetPropertyAdapter(attributeName);
		}

		public event System.EventHandler ObjectChanged {
			add {
			}

			remove {
			}
		}

		/// <summary>
		/// Returns the live list, so callers see names appended later by
		/// GetOrCreatePropertyAdapter; derived classes may override it to advertise a different
		/// set.
		/// </summary>
		public virtual System.Collections.Generic.IList<string> Properties {
			get {
				return m_PropertyNames;
			}
		}

		/// <summary>
		/// Dotted names are first tried as access path plus short name. Example:
		/// "PlcLanguages.BlockLogic.Block.AutoNumber" splits at the last dot into
		/// "PlcLanguages.BlockLogic.Block" and "AutoNumber"; the "AutoNumber" adapter is fetched or
		/// created and returned if it is an IPropertyAdapterExtend accepting that path, otherwise
		/// the full name is fetched or created as its own entry.
		/// </summary>
		public Siemens.Automation.Basics.DataBinding.IPropertyAdapter this[string name] {
			get {
				// Null is rejected here, before LastIndexOf would dereference it.
				if (name == null) {
					throw new System.ArgumentNullException("name");
				}
				int separatorIndex = name.LastIndexOf('.');
				// The > 0 test sends names without a dot (-1) and names whose only dot is the
				// first character (0) straight to the full-name lookup.
				if (separatorIndex > 0) {
					string accessPath = name.Substring(0, separatorIndex);
					string shortName = name.Substring(separatorIndex + 1);
					// This call creates and caches the short-name adapter even when the access
					// check below then rejects it, so a rejected dotted lookup still leaves that
					// entry in the cache.
					IPropertyAdapterExtend extendedAdapter = GetOrCreatePropertyAdapter(shortName) as IPropertyAdapterExtend;
					if (extendedAdapter != null && extendedAdapter.IsAccessValid(accessPath)) {
						return extendedAdapter;
					}
				}
				return GetOrCreatePropertyAdapter(name);
			}
		}

		/// <summary>
		/// GetOrCreatePropertyAdapter
		/// </summary>
		/// <param name="attribute">The attribute.</param>
		/// <returns>
		/// Automation.Basics.DataBinding.IPropertyAdapter
		/// </returns>
		internal virtual Siemens.Automation.Basics.DataBinding.IPropertyAdapter GetOrCreatePropertyAdapter(string attribute) {
			// Cache-first factory. A hit returns the stored adapter unchanged; a miss runs the
			// switch, and only a non-null result is cached, listed and given the current read-only
			// state. For unknown names TryGetValue leaves adapter null, nothing is cached, and the
			// next request for that name runs the switch again.
			Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter;
			if (Dictionary.TryGetValue(attribute, out adapter)) {
				return adapter;
			}
			// Every branch reads through this cast, so the block must implement
			// IBusinessLogicObject; the cast runs on any miss, even for a name no branch matches.
			Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject blockObject = (Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)BlockBL;
			// Attribute set name handed to the string and text attribute adapters built below.
			const string blockAttributeSet = "PlcLanguages.BlockLogic.Block";
			bool readOnly;
			switch (attribute) {
			case "AbsoluteName":
				// Read-only; InternalFirePropertyChangedEvent refreshes this adapter when
				// BlockType or Number of the general source data change.
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "AbsoluteName", typeof(string), true);
				break;
			case "NameExtension":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "NameExtension", typeof(string), true);
				break;
			case "LanguageString":
				// Pattern used by many branches: when the core object is online object data
				// (IsOnlineDictionary) the adapter is built read-only; several branches also lock
				// inside a library environment.
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterBlockLanguage(blockObject.CoreObject, readOnly);
				break;
			case "LanguageUIString":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "LanguageUIString", typeof(string), true);
				break;
			case "AssignedCultures":
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, (System.Type)null, "AssignedCultures", blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "UsedCultures":
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, (System.Type)null, "UsedCultures", blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "LanguageType":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "LanguageType", typeof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage), readOnly);
				break;
			case "WorkMemoryRequirement":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "WorkMemoryRequirement", typeof(string), true);
				break;
			case "WorkMemoryRequirementOpns":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "WorkMemoryRequirementOpns", typeof(long), true);
				break;
			case "LoadMemoryRequirement":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "LoadMemoryRequirement", typeof(string), true);
				break;
			case "LoadMemoryRequirementOpns":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "LoadMemoryRequirementOpns", typeof(long), true);
				break;
			case "MC7Length":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "MC7Length", typeof(string), true);
				break;
			case "Checksum":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "Checksum", typeof(string), false);
				break;
			case "InterfaceChecksum":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "InterfaceChecksum", typeof(string), false);
				break;
			case "BlockChecksum":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "BlockChecksum", typeof(string), false);
				break;
			case "CompileTime":
				// Reads CompileTime from the result data as a string, while
				// "ResultData_CompileTime" uses a separate adapter class typed as DateTime.
				adapter = new PropertyAdapterBase(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockResultData), "CompileTime", typeof(string), false);
				break;
			// Both spellings reach this branch, but each key caches its own adapter instance, so
			// the two names do not share one object.
			case "ResultData_CompileTime":
			case "PlcLanguages.BlockLogic.Block.ResultData_CompileTime":
				adapter = new PropertyAdapterResultData(blockObject.CoreObject, "ResultData_CompileTime", typeof(System.DateTime));
				break;
			case "CompileArtifacts":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData), "CompileArtifacts", typeof(string), false);
				break;
			case "DownloadTime":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockResultData), "DownloadTime", typeof(string), false);
				break;
			case "ResultData_DownloadTime":
			case "PlcLanguages.BlockLogic.Block.ResultData_DownloadTime":
				adapter = new PropertyAdapterResultData(blockObject.CoreObject, "ResultData_DownloadTime", typeof(System.DateTime));
				break;
			case "BlockType":
			case "DosType":
				// "DosType" is built exactly like "BlockType" and reads the same BlockType
				// attribute, but is cached under its own key.
				adapter = new PropertyAdapterBase(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData), "BlockType", typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass), false);
				break;
			case "ProtectionString":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "ProtectionString", typeof(string), true);
				break;
			case "ProtectionButton":
				// Protection editing is locked both for online data and for blocks inside a
				// library environment; the latter goes through the facade's working-context scope
				// interface, which the facade must implement or the cast throws.
				readOnly = IsOnlineDictionary || ((Siemens.Welrator.PlcLanguages.Utilities.IIecplWorkingContextScopeFacade)m_IecplFacade).IsInsideLibraryEnvironment(blockObject.CoreObject);
				adapter = new PropertyAdapterProtectionButton(BlockBL, readOnly);
				break;
			case "WriteProtection":
				readOnly = IsOnlineDictionary || ((Siemens.Welrator.PlcLanguages.Utilities.IIecplWorkingContextScopeFacade)m_IecplFacade).IsInsideLibraryEnvironment(blockObject.CoreObject);
				adapter = new PropertyAdapterWriteProtection(blockObject.CoreObject, "WriteProtection", typeof(bool), readOnly);
				break;
			case "WriteProtectionText":
				// The text is always read-only, while the flag and the password button lock only
				// for online data or inside a library environment.
				adapter = new PropertyAdapterWriteProtection(blockObject.CoreObject, "WriteProtectionText", typeof(string), true);
				break;
			case "WriteProtectionPasswordButton":
				readOnly = IsOnlineDictionary || ((Siemens.Welrator.PlcLanguages.Utilities.IIecplWorkingContextScopeFacade)m_IecplFacade).IsInsideLibraryEnvironment(blockObject.CoreObject);
				adapter = new PropertyAdapterWriteProtection(blockObject.CoreObject, "WriteProtectionPasswordButton", typeof(bool), readOnly);
				break;
			case "HeaderVersion":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.VelvoTroHeaderData), "HeaderVersion", blockAttributeSet, readOnly, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "HeaderVersionAsVersion":
				readOnly = IsOnlineDictionary;
				// Reads the same HeaderVersion attribute as the "HeaderVersion" case, through a
				// different adapter class.
				adapter = new PropertyAdapterHeaderVersionAsVersion(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.VelvoTroHeaderData), "HeaderVersion", blockAttributeSet, readOnly, null);
				break;
			case "HeaderFamily":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.VelvoTroHeaderData), "HeaderFamily", blockAttributeSet, readOnly, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "HeaderAuthor":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.VelvoTroHeaderData), "HeaderAuthor", blockAttributeSet, readOnly, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "HeaderName":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.VelvoTroHeaderData), "HeaderName", blockAttributeSet, readOnly, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "Title":
				readOnly = IsOnlineDictionary || ((Siemens.Welrator.PlcLanguages.Utilities.IIecplWorkingContextScopeFacade)m_IecplFacade).IsInsideLibraryEnvironment(blockObject.CoreObject);
				adapter = new PropertyAdapterCoreTextAttribute(blockObject.CoreObject, "Title", typeof(string), blockAttributeSet, readOnly);
				break;
			case "Comment":
				readOnly = IsOnlineDictionary || ((Siemens.Welrator.PlcLanguages.Utilities.IIecplWorkingContextScopeFacade)m_IecplFacade).IsInsideLibraryEnvironment(blockObject.CoreObject);
				adapter = new PropertyAdapterCoreTextAttribute(blockObject.CoreObject, "Comment", typeof(string), blockAttributeSet, readOnly);
				break;
			case "XMLInterface":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "XMLInterface", typeof(string), false);
				break;
			case "EomXmlInterface":
				adapter = new PropertyAdapterInterface(blockObject.CoreObject, "EomXmlInterface", typeof(string), false);
				break;
			case "Modified":
			case "ModifiedPrecise":
				// The requested name itself, plain or Precise, selects the timestamp attribute, so
				// both names share this branch yet read different attributes.
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), attribute, blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "CreationTime":
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Automation.ObjectFrame.ICoreAttributes), "CreationTime", blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "InterfaceModified":
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "InterfaceModified", blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "CodeModified":
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "CodeModified", blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "LoadRelevantModified":
			case "LoadRelevantModifiedPrecise":
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), attribute, blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "Number":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterBase(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData), "Number", typeof(int), readOnly);
				break;
			case "AutoNumber":
			case "PlcLanguages.BlockLogic.Block.AutoNumber":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterBase(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData), "AutoNumber", typeof(bool), readOnly);
				break;
			case "Renumbering":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterRenumbering(blockObject.CoreObject, "Renumbering", readOnly);
				break;
			case "Numbering":
				adapter = new PropertyAdapterNumbering(blockObject.CoreObject, "Numbering");
				break;
			case "UINumber":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "UINumber", typeof(int), readOnly);
				break;
			case "Name": {
				// The block name adapter gets a dynamic read-only state only offline (null online,
				// where it is already read-only) plus a namespace adapter chosen by block type:
				// UDTs use the PLCDatatype namespace attribute, all other blocks the Block one.
				// When GetIECPLObject yields null, the Block attribute is kept and null is passed
				// to the namespace lookup.
				Siemens.Automation.ObjectFrame.ICoreObject coreObject = blockObject.CoreObject;
				readOnly = IsOnlineDictionary;
				IDynamicReadOnlyState dynamicReadOnlyState = readOnly ? null : PropertyAdapterDynamicReadOnlyState.GetOrCreateInstance(coreObject.GetTarget());
				IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(coreObject);
				string namespaceAttribute = "PlcLanguages.BlockLogic.Block.SplNamespace";
				if (iecplObject != null && iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT) {
					namespaceAttribute = "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace";
				}
				Siemens.Automation.Basics.DataBinding.IPropertyAdapter namespaceAdapter = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions.TryGetPropertyAdapter(iecplObject, namespaceAttribute);
				adapter = new PropertyAdapterStringAttribute(coreObject, typeof(Siemens.Automation.ObjectFrame.ICoreAttributes), "Name", blockAttributeSet, readOnly, dynamicReadOnlyState, namespaceAdapter);
				break;
			}
			case "UIType":
				adapter = new PropertyAdapterDetails(blockObject.CoreObject, "UIType", typeof(string));
				break;
			case "Password":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "Password", typeof(string), false);
				break;
			case "CoreObject":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "CoreObject", typeof(Siemens.Automation.ObjectFrame.ICoreObject), true);
				break;
			case "NumericLanguage":
				adapter = new PropertyAdapterMigration(BlockBL, "NumericLanguage", typeof(int));
				break;
			case "BitAttribute":
				adapter = new PropertyAdapterMigration(BlockBL, "BitAttribute", typeof(byte));
				break;
			case "ExtraIcon":
				adapter = new PropertyAdapterExtraIcon(BlockBL);
				break;
			case "FullName":
				adapter = new Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic.PropertyAdapterFullName(BlockBL);
				break;
			case "DisplayReadOnly":
				adapter = new PropertyAdapterDisplayReadOnly(blockObject.CoreObject);
				break;
			case "BlockDetails":
				adapter = new PropertyAdapterDetails(blockObject.CoreObject, "BlockDetails", typeof(string));
				break;
			case "CompilerSettings":
				adapter = new PropertyAdapterCodeBlock(blockObject.CoreObject, null, "CompilerSettings", typeof(string), false);
				break;
			case "IsBlockUnsupported":
				adapter = new PropertyAdapterIsNotSupported(blockObject.CoreObject);
				break;
			case "IsBlockUnsupportedReason":
				adapter = new PropertyAdapterIsNotSupportedReason(blockObject.CoreObject);
				break;
			case "PlcLanguages.BlockLogic.Block.DetailedSupportInformation":
				adapter = new PropertyAdapterInternalValuePicker(BlockBL, typeof(string), "DetailedSupportInformation");
				break;
			case "BlockTypeReadOnly":
			case "DosTypeReadOnly":
				// Makes sure the editable "BlockType" adapter is cached before its read-only twin
				// is built; the returned adapter is not used here.
				GetOrCreatePropertyAdapter("BlockType");
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "BlockTypeReadOnly", typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass), true);
				break;
			case "InterfaceModifiedReadOnly":
			case "InterfaceModifiedReadOnlyPrecise":
				// Same pattern: the editable "InterfaceModified" adapter is cached first, then the
				// read-only variant named by the request.
				GetOrCreatePropertyAdapter("InterfaceModified");
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), attribute, blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "PlcLanguages.BlockLogic.Block.ITimestampData.InterfaceModifiedValue":
				adapter = new PropertyAdapterValueAttribute(BlockBL, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "InterfaceModifiedValue");
				break;
			case "PlcLanguages.BlockLogic.Block.ITimestampData.CodeModifiedValue":
				adapter = new PropertyAdapterValueAttribute(BlockBL, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "CodeModifiedValue");
				break;
			case "PlcLanguages.BlockLogic.Block.ITimestampData.LoadRelevantModifiedValue":
				adapter = new PropertyAdapterValueAttribute(BlockBL, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "LoadRelevantModifiedValue");
				break;
			case "PlcLanguages.BlockLogic.Block.ITimestampData.ModifiedValue":
				adapter = new PropertyAdapterValueAttribute(BlockBL, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "ModifiedValue");
				break;
			case "CodeModifiedReadOnly":
			case "CodeModifiedReadOnlyPrecise":
				// Same pattern for "CodeModified" and its read-only variants.
				GetOrCreatePropertyAdapter("CodeModified");
				adapter = new PropertyAdapterStringAttribute(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), attribute, blockAttributeSet, true, (IDynamicReadOnlyState)null, (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)null);
				break;
			case "StructureModifiedDate":
				adapter = new PropertyAdapterMigration(BlockBL, "StructureModifiedDate", typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData));
				break;
			case "ParameterModifiedDate":
				adapter = new PropertyAdapterMigration(BlockBL, "ParameterModifiedDate", typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData));
				break;
			case "LoadRelevantModifiedDate":
				adapter = new PropertyAdapterMigration(BlockBL, "LoadRelevantModifiedDate", typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData));
				break;
			case "Icon": {
				// Delegated entirely to the language service's IPropertyContainerExtender when one
				// exists; that adapter is returned at once, so it is neither cached here, listed
				// in Properties nor given this container's read-only state. Without an extender
				// the branch falls through with adapter null.
				Siemens.Automation.Basics.DataBinding.IPropertyContainerExtender extender = ((Siemens.Welrator.PlcLanguages.PLInterface.ILanguageServiceProvider)BlockBL).GetLanguageService(typeof(Siemens.Automation.Basics.DataBinding.IPropertyContainerExtender)) as Siemens.Automation.Basics.DataBinding.IPropertyContainerExtender;
				if (extender != null) {
					return extender[attribute];
				}
				break;
			}
			case "IsUnlocked":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "IsUnlocked", typeof(bool), true);
				break;
			case "IsConsistent":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "IsConsistent", typeof(bool), true);
				break;
			case "PvcContentDescriptions": {
				// When the expando attribute InvalidOnlineVersion is the boolean true, adapter
				// stays null, so nothing is cached and each later request reads the flag again;
				// any other value, including a missing or non-bool one, builds the adapter.
				object invalidOnlineVersion = ((Siemens.Automation.ObjectFrame.IGenericAttributeSet)blockObject.CoreObject.GetAttributeSet(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData))).GetAttribute("InvalidOnlineVersion");
				if (invalidOnlineVersion is bool && (bool)invalidOnlineVersion) {
					break;
				}
				adapter = new PropertyAdapterPvcContentDescription(BlockBL, "PvcContentDescriptions");
				break;
			}
			case "BlockAccess":
				// Both cases use the OnlySymbolicAccess attribute name: BlockAccess reads it
				// without an attribute set type as a BlockAccess enum, OnlySymbolicAccess through
				// the general source data as a bool.
				adapter = new PropertyAdapterOnlySymbolicAccess(blockObject.CoreObject, null, Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.OnlySymbolicAccess.ToString(), typeof(Siemens.Welrator.PlcLanguages.PLInterface.BlockAccess));
				break;
			case "OnlySymbolicAccess":
				adapter = new PropertyAdapterOnlySymbolicAccess(blockObject.CoreObject, typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData), Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.OnlySymbolicAccess.ToString(), typeof(bool));
				break;
			case "BlockAppearance":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterUserDefinedAttributes(blockObject.CoreObject, "BlockAppearance", typeof(string), readOnly);
				break;
			case "EnableVariableReadback":
				readOnly = IsOnlineDictionary;
				adapter = new PropertyAdapterUserDefinedAttributes(blockObject.CoreObject, "EnableVariableReadback", typeof(bool), readOnly);
				break;
			case "KnowHowProtection":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "KnowHowProtection", typeof(Siemens.Welrator.PlcLanguages.PLInterface.KHProtection), false);
				break;
			case "IsKnowHowProtected":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "IsKnowHowProtected", typeof(bool), false);
				break;
			case "LibraryTypeDisplayVersion":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "LibraryTypeDisplayVersion", typeof(string), true);
				break;
			case "LibraryTypeState":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "LibraryTypeState", typeof(Siemens.Automation.ObjectFrame.CoreLibObjectState), true);
				break;
			case "FProtection":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "FProtection", typeof(Siemens.Welrator.PlcLanguages.PLInterface.FProtection), false);
				break;
			case "Optimization":
				// Locked when any of three holds: the PLC is classic; the block is a FailsafeUser
				// block and OpnsStaticHelper reports that the working context is not in import or
				// export mode; or EqualsPreInterpolator matches the block's Subtype. Unlike most
				// branches it does not consult IsOnlineDictionary.
				readOnly = ((ITargetInfoProvider)BlockBL).PLC.IsClassicPLC
					|| (((IIECPLObject)BlockBL).Kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FailsafeUser && !OpnsStaticHelper.IsOpennessExportOrImportMode(Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetWorkingContext(blockObject.CoreObject)))
					|| Siemens.Welrator.PlcLanguages.StringDefs.OBSubtypes.EqualsPreInterpolator(((IIECPLObject)BlockBL).Subtype);
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "Optimization", typeof(Optimization), readOnly);
				break;
			case "OptimizationYesNo":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "OptimizationYesNo", typeof(Siemens.Automation.Basics.MultiLanguageString), true);
				break;
			case "SecondaryType":
				readOnly = IsOnlineDictionary;
				// OB blocks get the OB-specific adapter for SecondaryType; every other block type
				// gets a plain one.
				if (((IIECPLObject)BlockBL).Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB) {
					adapter = new PropertyAdapterOBAttributes(blockObject.CoreObject, "SecondaryType", typeof(string), readOnly);
				} else {
					adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "SecondaryType", typeof(string), readOnly);
				}
				break;
			case "PlcLanguages.BlockLogic.Block.Supervisions":
				adapter = new PropertyAdapterSupervision(blockObject.CoreObject, "Supervisions", new Siemens.Welrator.Lang.Openness.ProDiag.OpnsSupervisionHandlingFactory());
				break;
			case "PlcLanguages.BlockLogic.Block.ProDiagInformationContainedSupervisions":
				// Casts the block to ICodeBlock, so this name only resolves for code blocks; the
				// cast throws for any other block.
				adapter = new PropertyAdapterSupervisionAmount((ICodeBlock)BlockBL);
				break;
			case "PlcLanguages.BlockLogic.Block.Supervised":
				adapter = new PropertyAdapterSupervised(blockObject.CoreObject, typeof(bool));
				break;
			case "PlcLanguages.BlockLogic.Block.IsActivated":
				// These six branches build their adapters through CreateEmAdapter, which
				// instantiates the type argument by reflection.
				adapter = CreateEmAdapter<ExtMemIsActivated>(blockObject.CoreObject, attribute);
				break;
			case "PlcLanguages.BlockLogic.Block.VolatileSize":
				adapter = CreateEmAdapter<ExtMemVolatileSize>(blockObject.CoreObject, attribute);
				break;
			case "PlcLanguages.BlockLogic.Block.RemainingVolatileSize":
				adapter = CreateEmAdapter<ExtMemRemainingVolatileSize>(blockObject.CoreObject, attribute);
				break;
			case "PlcLanguages.BlockLogic.Block.RetainEnabled":
				adapter = CreateEmAdapter<ExtMemRetainEnabled>(blockObject.CoreObject, attribute);
				break;
			case "PlcLanguages.BlockLogic.Block.RetainSize":
				adapter = CreateEmAdapter<ExtMemRetainSize>(blockObject.CoreObject, attribute);
				break;
			case "PlcLanguages.BlockLogic.Block.RemainingRetainSize":
				adapter = CreateEmAdapter<ExtMemRemainingRetainSize>(blockObject.CoreObject, attribute);
				break;
			case "PlcLanguages.BlockLogic.Block.LowLatency":
				// Casts the block to IBlockInternal, which it must implement for this name.
				adapter = new PropertyAdapterLowLatency((IBlockInternal)BlockBL);
				break;
			case "LowLatencyYesNo":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "LowLatencyYesNo", typeof(Siemens.Automation.Basics.MultiLanguageString), true);
				break;
			case "SetEnoFlagAutomatically":
				adapter = new PropertyAdapterBase(blockObject.CoreObject, null, "SetEnoFlagAutomatically", typeof(Siemens.Automation.Basics.MultiLanguageString), true);
				break;
			case "PlcLanguages.BlockLogic.Block.SplNamespace": {
				// Resolves three factories by string id from the working context's DlcManager; the
				// software target is looked up only when both ControllerTarget and UnitCodeElement
				// are set, otherwise null goes to the namespace adapter. The (object) casts make
				// these plain reference null checks that bypass any overloaded equality operator.
				Siemens.Automation.Basics.IDlcManager dlcManager = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions.GetWorkingContext((IIECPLObject)BlockBL).DlcManager;
				Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint.INameConstraintFactory nameConstraintFactory = (Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint.INameConstraintFactory)dlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory");
				Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.ISemanticTreeFactory semanticTreeFactory = (Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.ISemanticTreeFactory)dlcManager.Load("Lang.Symbols.SemanticModel.SemanticTreeFactory");
				Siemens.Automation.DomainObject.ObjectFrameLegacy.ICoreToDomainObjectSupport domainObjectSupport = (Siemens.Automation.DomainObject.ObjectFrameLegacy.ICoreToDomainObjectSupport)dlcManager.Load("Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
				Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget swTarget = null;
				if ((object)((ITargetInfoProvider)BlockBL).ControllerTarget != null && (object)((IIECPLObject)BlockBL).UnitCodeElement != null) {
					swTarget = (Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget)domainObjectSupport.TryGetDomainObject(typeof(Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget), ((ITargetInfoProvider)BlockBL).ControllerTarget);
				}
				// As for "Name", the dynamic read-only state is attached only offline.
				IDynamicReadOnlyState dynamicReadOnlyState = IsOnlineDictionary ? null : PropertyAdapterDynamicReadOnlyState.GetOrCreateInstance(blockObject.CoreObject.GetTarget());
				adapter = new Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic.PropertyAdapterNamespace(new Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic.IecplObjectProvider(BlockBL), nameConstraintFactory, semanticTreeFactory, swTarget, dynamicReadOnlyState);
				break;
			}
			case "Siemens.Automation.CommonServices.InstanceInfo.Namespace":
				// Wraps a delegate that fetches the SplNamespace adapter through the core object,
				// so that lookup is left to the wrapper instead of happening here.
				adapter = new Siemens.Welrator.Lang.Blocks.BlockLogic.PropertyAdapterNamespaceWrapperForPE(() => Siemens.Automation.CommonServices.Library.CoreObjectExtensions.GetAdapter(blockObject.CoreObject, "PlcLanguages.BlockLogic.Block.SplNamespace"));
				break;
			}
			// Registration shared by every branch that produced an adapter: list the name if new,
			// cache the adapter, then apply the container-level read-only state over whatever flag
			// the constructor was given.
			if (adapter != null) {
				if (!m_PropertyNames.Contains(attribute)) {
					m_PropertyNames.Add(attribute);
				}
				Dictionary.Add(attribute, adapter);
				UpdateReadOnlyState(adapter);
			}
			return adapter;
		}

		/// <summary>
		/// Computes the read-only flag fresh for this single adapter.
		/// </summary>
		protected void UpdateReadOnlyState(Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter) {
			bool? readOnly = null;
			UpdateReadOnlyState(propertyAdapter, ref readOnly);
		}

		/// <summary>
		/// Computes the flag lazily into readOnly and reuses it when the caller passes the same
		/// variable again, so a sweep over many adapters queries the object state at most once.
		/// Locked when the counter is above zero; otherwise locked when the object state is
		/// unsupported or cannot be edited. Example: counter 0, IsSupported true, CanEdit false
		/// gives read-only. Adapters that are not IIecplPropertyAdapter are skipped and leave
		/// readOnly unset.
		/// </summary>
		protected void UpdateReadOnlyState(Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter, ref bool? readOnly) {
			IIecplPropertyAdapter iecplAdapter = propertyAdapter as IIecplPropertyAdapter;
			if (iecplAdapter == null) {
				return;
			}
			if (!readOnly.HasValue) {
				readOnly = m_ReadOnly > 0;
				if (!readOnly.Value) {
					IObjectState objectState = ((IIECPLObject)BlockBL).ObjectState;
					readOnly = !objectState.IsSupported || !objectState.CanEdit;
				}
			}
			iecplAdapter.SetReadOnly(readOnly.Value);
		}

		protected void ForwardReadOnly(string businessLogicId, bool readOnly) {
			// Applies the flag to the business logic registered under businessLogicId on the
			// block's core object, trying three shapes in order: an IIecplPropertyContainer
			// receives it through its own SetReadOnly; otherwise a forwarder or an extender has
			// each listed non-empty property set directly. The first matching shape returns; if
			// the id yields nothing or none of the shapes match, nothing happens.
			Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject businessLogic = ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector)((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)BlockBL).CoreObject).GetBusinessLogic(businessLogicId);
			IIecplPropertyContainer container = businessLogic as IIecplPropertyContainer;
			if (container != null) {
				container.SetReadOnly(readOnly);
				return;
			}
			Siemens.Automation.Basics.DataBinding.IPropertyContainerForwarder forwarder = businessLogic as Siemens.Automation.Basics.DataBinding.IPropertyContainerForwarder;
			if (forwarder != null) {
				foreach (string property in forwarder.Properties) {
					if (!string.IsNullOrEmpty(property)) {
						(forwarder[property] as IIecplPropertyAdapter)?.SetReadOnly(readOnly);
					}
				}
				return;
			}
			Siemens.Automation.Basics.DataBinding.IPropertyContainerExtender extender = businessLogic as Siemens.Automation.Basics.DataBinding.IPropertyContainerExtender;
			if (extender != null) {
				foreach (string property in extender.Properties) {
					if (!string.IsNullOrEmpty(property)) {
						(extender[property] as IIecplPropertyAdapter)?.SetReadOnly(readOnly);
					}
				}
			}
		}

		/// <summary>
		/// Removes only the cache entry; the name stays in Properties and the next indexer access
		/// rebuilds the adapter.
		/// </summary>
		protected void InternalRemoveAdapter(string attributeName) {
			Dictionary.Remove(attributeName);
		}

		/// <summary>
		/// Inserts or replaces without touching the name list or the read-only state; callers that
		/// need the adapter locked consistently follow up with UpdateReadOnlyState or
		/// InternalUpdateReadOnlyStates.
		/// </summary>
		protected void InternalAddAdapter(string attributeName, Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter) {
			Dictionary[attributeName] = adapter;
		}

		/// <summary>
		/// Turns a changed model attribute into change notifications on dependent adapters. Each
		/// branch returns after notifying, and only adapters already in the cache are reached,
		/// because every lookup goes through GetPropertyAdapter, which never creates.
		/// </summary>
		protected void InternalFirePropertyChangedEvent(string attributeSetName, string attributeName) {
			// A new loadable binary changes the compile-derived values, so seven adapters are
			// refreshed together.
			if (attributeName == "LoadableBinary" && attributeSetName == "PlcLanguages.BlockLogic.Block") {
				FireExtendedPropertyChanged("CompileTime");
				FireExtendedPropertyChanged("Checksum");
				FireExtendedPropertyChanged("InterfaceChecksum");
				FireExtendedPropertyChanged("MC7Length");
				FireExtendedPropertyChanged("LoadMemoryRequirement");
				FireExtendedPropertyChanged("LocalDataLength");
				FireExtendedPropertyChanged("WorkMemoryRequirement");
				return;
			}
			// BlockType and Number of the general source data make up the absolute name, so only
			// that adapter is refreshed.
			string sourceDataSetName = typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData).FullName;
			if ((attributeName == "BlockType" || attributeName == "Number") && attributeSetName == sourceDataSetName) {
				FireExtendedPropertyChanged("AbsoluteName");
				return;
			}
			// Know-how protection feeds the protection string, copy protection mode and code block
			// write protection adapters; each is notified only if cached and of the expected
			// class.
			if (attributeName == "IsKnowHowProtected") {
				(GetPropertyAdapter("ProtectionString") as PropertyAdapterBase)?.FirePropertyChangedEvent(null);
				(GetPropertyAdapter("CopyProtectionMode") as PropertyAdapterCopyProtectionMode)?.FirePropertyChangedEvent(null);
				(GetPropertyAdapter("PlcLanguages.BlockLogic.CodeBlock.WriteProtection") as PropertyAdapterWriteProtection)?.FirePropertyChangedEvent(null);
				return;
			}
			// The client attribute names map to the short user-defined attribute adapter names
			// "BlockAppearance" and "EnableVariableReadback".
			if (attributeName == "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_BlockAppearance") {
				FireExtendedPropertyChanged("BlockAppearance");
				return;
			}
			if (attributeName == "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback") {
				FireExtendedPropertyChanged("EnableVariableReadback");
				return;
			}
			if (attributeName == "WriteProtection") {
				(GetPropertyAdapter("WriteProtection") as PropertyAdapterWriteProtection)?.FirePropertyChangedEvent(null);
				return;
			}
			// A password change refreshes the password button, the protection text and the code
			// block write protection adapters; as the last branch it needs no return.
			if (attributeName == "WriteProtectionPassword") {
				(GetPropertyAdapter("WriteProtectionPasswordButton") as PropertyAdapterWriteProtection)?.FirePropertyChangedEvent(null);
				(GetPropertyAdapter("WriteProtectionText") as PropertyAdapterWriteProtection)?.FirePropertyChangedEvent(null);
				(GetPropertyAdapter("PlcLanguages.BlockLogic.CodeBlock.WriteProtection") as PropertyAdapterWriteProtection)?.FirePropertyChangedEvent(null);
			}
		}

		/// <summary>
		/// Lookup only: names without a cached IPropertyAdapterExtend adapter are ignored.
		/// </summary>
		private void FireExtendedPropertyChanged(string name) {
			(GetPropertyAdapter(name) as IPropertyAdapterExtend)?.FirePropertyChangedEvent((Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs)null);
		}

		/// <summary>
		/// Re-applies the container read-only state to every cached adapter, for example after the
		/// object state changed; an empty cache returns before any state is queried, and the shared
		/// readOnly variable means the state is computed once for the whole sweep.
		/// </summary>
		protected void InternalUpdateReadOnlyStates() {
			if (Dictionary.Count < 1) {
				return;
			}
			bool? readOnly = null;
			foreach (Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter in Siemens.Automation.Basics.Collections.Generic.GenericCollectionExtensions.ToArray(Dictionary.Values)) {
				UpdateReadOnlyState(adapter, ref readOnly);
			}
		}

		/// <summary>
		/// True when the block's core object is of the online object data type; many adapters are
		/// built read-only in that case.
		/// </summary>
		protected bool IsOnlineDictionary => ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)m_BlockBL).CoreObject.IsTypeOf(Siemens.Automation.DomainModel.OnlineObjectData.FullName);

		/// <summary>
		/// Reports whether the core object's context is read-only, independent of the nesting
		/// counter.
		/// </summary>
		protected bool IsReadOnlyContext => ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)m_BlockBL).CoreObject.Context.IsReadOnly;

		/// <summary>
		/// Lookup-only counterpart of the indexer with the same dotted-name rule: the short name is
		/// tried first and returned only if it is an IPropertyAdapterExtend accepting the access
		/// path; otherwise the full name is looked up. A name with no cache entry returns null
		/// instead of creating an adapter.
		/// </summary>
		protected Siemens.Automation.Basics.DataBinding.IPropertyAdapter GetPropertyAdapter(string name) {
			Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter;
			int separatorIndex = name.LastIndexOf('.');
			if (separatorIndex > 0) {
				string accessPath = name.Substring(0, separatorIndex);
				string shortName = name.Substring(separatorIndex + 1);
				Dictionary.TryGetValue(shortName, out adapter);
				IPropertyAdapterExtend extendedAdapter = adapter as IPropertyAdapterExtend;
				if (extendedAdapter != null && extendedAdapter.IsAccessValid(accessPath)) {
					return extendedAdapter;
				}
			}
			Dictionary.TryGetValue(name, out adapter);
			return adapter;
		}

		/// <summary>
		/// Drops every cached adapter but keeps the advertised names and the read-only counter;
		/// adapters requested afterwards are rebuilt and receive the current state on creation.
		/// </summary>
		public void Clear() {
			Dictionary.Clear();
		}

		/// <summary>
		/// Decides by name whether the block supports an optional attribute; unknown names return
		/// false. The data block names cast the block to IDataBlock, so they may only be asked for
		/// data blocks, where the cast succeeds. LibraryConformance holds for FB and FC,
		/// MultiinstanceCapability only for FB.
		/// </summary>
		protected bool AttributeIsSupported(string attributeName) {
			IIECPLObject block = BlockBL;
			switch (attributeName) {
			case "IsPLCDB":
				return ((IDataBlock)block).DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.PlcDB;
			case "OfType":
			case "OfNumber":
				return ((IDataBlock)block).DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.InstanceDB
					|| ((IDataBlock)block).DatablockType.Type == Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.TypedDB;
			case "MultiinstanceCapability":
				return ((IIECPLObject)BlockBL).Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB;
			case "PlcLanguages.BlockLogic.CodeBlock.LibraryConformance":
				return ((IIECPLObject)BlockBL).Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB
					|| ((IIECPLObject)BlockBL).Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC;
			default:
				return false;
			}
		}

		/// <summary>
		/// A CPU DB makes the whole container start locked; a null block counts as not locked, so
		/// construction skips SetReadOnly.
		/// </summary>
		private bool IsReadOnlyFromType() {
			if (m_BlockBL == null) {
				return false;
			}
			return Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions.IsCpuDb((IIECPLObject)m_BlockBL);
		}

		/// <summary>
		/// Instantiates T through its constructor taking one core object, found by reflection at
		/// run time; a T without such a public constructor fails only when its branch runs.
		/// </summary>
		private static Siemens.Automation.Basics.DataBinding.IPropertyAdapter CreateEmAdapter<T>(Siemens.Automation.ObjectFrame.ICoreObject coreObject, string propertyName) where T : ExtMemAdapterBase {
			return (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)System.Activator.CreateInstance(typeof(T), new object[] { coreObject });
		}

		/// <summary>
		/// Enumerates only adapters already created, not every name in Properties.
		/// </summary>
		public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, Siemens.Automation.Basics.DataBinding.IPropertyAdapter>> GetEnumerator() {
			return Dictionary.GetEnumerator();
		}

		/// <summary>
		/// The non-generic enumerator forwards to the generic one over the same cache.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
