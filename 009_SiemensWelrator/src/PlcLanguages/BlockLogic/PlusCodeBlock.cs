using static Siemens.Automation.Basics.Extensions.EnumerableExtensions;
using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.CommonServices.Log;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.CompileService;
using Siemens.Automation.DomainServices.ConsistencyLib;
using Siemens.Automation.DomainServices.FeatureSet;
using Siemens.Automation.MDDApi;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Openness.Mapper.ObjectIdentifier;
using Siemens.Welrator.Lang.BlockHandling.DOL;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.Internal;
using Siemens.Welrator.Lang.BlockLogic.DOL;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Blocks.DOL.Support;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget;
using Siemens.Welrator.Lang.Load.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.Online.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.ProgUnit;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Several members are explicit interface implementations (OBData,
	/// IPlusCodeBlock.OnlySymbolicAccess, the property container members and GetService), so they
	/// are reached only through an interface reference; a plain OnlySymbolicAccess inside the class
	/// refers to the inherited property instead.
	/// </summary>
	internal class PlusCodeBlock : CodeBlockBase, IPlusCodeBlockInternal, IPlusCodeBlock, IOnlinePlusCodeBlock, ICodeBlock, IBlock, IBlockBase, IIECPLObject, Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject, ITargetInfoProvider, Siemens.Welrator.PlcLanguages.PLInterface.ILanguageServiceProvider, IExpandoAttributeAccess, ICodeBlockInternal, IBlockInternal, IBlockBaseInternal, IPropertyDirectAccess, ICalculateMemory, IPropertyContainerExtender, IPropertyContainerForwarder, IServiceProvider
	{
		/// <summary>
		/// Name of the expando attribute that stores a fixed number of bytes added to every load
		/// memory figure calculated by CalculateLoadMemoryLengthInternal.
		/// </summary>
		private const string LoadMemoryCorrectionValueExpandoAttribute = "LoadMemoryCorrectionValue";
		/// <summary>
		/// Used when the correction attribute has never been set, so an unset block adds nothing to
		/// its load memory.
		/// </summary>
		private const long LoadMemoryCorrectionValueDefaultBase = 0;
		/// <summary>
		/// Non-null only while an IMemoryValues service is adjusting a memory figure;
		/// GetWorkMemoryLength and GetLoadMemoryLength throw when they find it set, which stops the
		/// service from calling back into either of them.
		/// </summary>
		private IMemoryValues m_ClientMemoryValues;
		private string m_LibraryTypeConnectedCodedBlockName;
		private string m_LibraryTypeConnectedAdditionalBlockClientId;
		/// <summary>
		/// Cached loadable binary, filled lazily by LoadableBinary or GetOrCreateLoadableBinary and
		/// cleared by Dispose and ResetLoadableBinary so the next access loads it again.
		/// </summary>
		private PlusLoadableBinary m_PlusLoadableBinary;
		/// <summary>
		/// Ids of linked event objects that OnMoving records during a cut, so OnMove can link them
		/// again afterwards; null when nothing has to be re-linked.
		/// </summary>
		private List<ObjectId> m_EventObjectIDs;

		public bool CalleeRenumberingPossible
		{
			// Compares against bool.ToString(), so only the exact text True, as the setter writes
			// it, reads as true; a missing setting or any other spelling reads as false.
			get { return GetCompilerSettings().Get("Common.V12_0.CalleeRenumberingPossible") == true.ToString(); }
			set
			{
				ICompilerSettings compilerSettings = GetCompilerSettings();
				compilerSettings.Set("Common.V12_0.CalleeRenumberingPossible", value.ToString());
				// Each assignment writes the compiler settings XML at once, so changing both this
				// flag and DebugSwitch writes the settings twice.
				compilerSettings.WriteXml();
			}
		}

		public DebugSwitch DebugSwitch
		{
			get
			{
				String valueString = GetCompilerSettings().Get("Common.DebugSwitch");
				DebugSwitch result;
				// A missing setting or one that does not parse as a DebugSwitch name falls back to
				// OptimizedForDebugging, so the getter never throws on bad settings text.
				if(valueString == null || !Enum.TryParse(valueString, out result))
				{
					result = DebugSwitch.OptimizedForDebugging;
				}
				return result;
			}
			set
			{
				ICompilerSettings compilerSettings = GetCompilerSettings();
				compilerSettings.Set("Common.DebugSwitch", value.ToString());
				compilerSettings.WriteXml();
			}
		}

		public override String SyntacticalText
		{
			get { return new Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider.BlockSyntacticalTextProviderForPlusCodeBlock(this).SyntacticalText; }
		}

		public long LoadMemoryCorrectionValue
		{
			get
			{
				object loadMemoryCorrectionValue = ExpandoInformation.GetAttribute(LoadMemoryCorrectionValueExpandoAttribute);
				// The stored value must be a boxed long, because it is unboxed with a direct cast;
				// a missing attribute yields LoadMemoryCorrectionValueDefaultBase.
				return loadMemoryCorrectionValue == null ? LoadMemoryCorrectionValueDefaultBase : (long)loadMemoryCorrectionValue;
			}
			set { SetExpandoBlockAttribute(LoadMemoryCorrectionValueExpandoAttribute, value); }
		}

		IPlusOBData IOnlinePlusCodeBlock.OBData
		{
			// Exposes the inherited OB info data under the online interface without copying it.
			get { return OBInfoData; }
		}

		#region Constructor

		internal PlusCodeBlock(ICoreObject coreObject, int serviceCookie)
			: base(coreObject, serviceCookie, false)
		{
			//nothing additional to do here
		}

		#endregion Constructor

		#region Dispose

		/// <summary>
		/// Only the cached binary reference is dropped here; everything else is released by the
		/// base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				m_PlusLoadableBinary = null;
			}
			base.Dispose(disposing);
		}

		#endregion Dispose

		#region Overrides

		protected override ExpandoAttributeSet InitExpandInformation()
		{
			// Registers the expando attributes this block kind supports on top of the base set;
			// the three counters start at 0, which the SymbolInformation properties read as not
			// requested.
			ExpandoAttributeSet retValue = base.InitExpandInformation();
			retValue.AddAttribute(BlockAttribute.Programmable);
			retValue.AddAttribute(BlockAttribute.IECCheck);
			retValue.AddAttribute(BlockAttribute.SetENOAutomatically);
			retValue.AddAttribute(BlockAttribute.AutoNumber);
			retValue.AddAttribute(BlockAttribute.MultiInstanceCapable);
			retValue.AddAttribute(BlockAttribute.ToFB_IDB);
			retValue.AddAttribute(BlockAttribute.IsGlobal);
			retValue.AddAttribute("NumberOfReferencedCallees", typeof (int), (int) 0);
			retValue.AddAttribute("SymbolInformationRequested", typeof (int), (int) 0);
			retValue.AddAttribute("SymbolInformationPathRequested", typeof (int), (int) 0);
			// IsCurrentInterfaceViewTextual is added only for languages with a textual interface
			// editor and only when the base set does not already hold it, so an existing value is
			// never replaced by false.
			if(Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualInterfaceEditorSupported(Language) && retValue.GetAttribute("IsCurrentInterfaceViewTextual") == null)
			{
				retValue.AddAttribute("IsCurrentInterfaceViewTextual", typeof (bool), (bool) false);
			}
			return retValue;
		}

		public void RefreshLoadMemoryLength()
		{
			// Does nothing without a valid binary or a controller target, because the load memory
			// calculation needs both; the new length is written straight into the binary.
			PlusLoadableBinary loadableBinary = (PlusLoadableBinary) LoadableBinary;
			if(loadableBinary == null || !loadableBinary.IsValid || ControllerTarget == null)
			{
				return;
			}

			long identESLength;
			long newLoadMemory = CalculateLoadMemoryLengthInternal(out identESLength);
			loadableBinary.LoadMemoryRequired = newLoadMemory;
			// IdentESLength is stored only when an IdentES part was found and compressed; a length
			// of 0 leaves any earlier stored value untouched.
			if(identESLength > 0)
			{
				SetExpandoBlockAttribute("IdentESLength", identESLength);
			}
		}

		public bool IsSimulationBinaryDesired()
		{
			return AdditionalBinaryHelper.IsSimulationBinaryDesired(CoreObject);
		}

		public void EnableSimulationSupport()
		{
			// The checks run before the flag is written, so a block that fails any of them keeps
			// its previous simulation setting.
			ThrowExceptionIfSimulationCannotBeEnabled();
			SimulationSupportEnabled = true;
		}

		/// <summary>
		/// Throws InvalidOperationException in three cases, checked in this order: the block is not
		/// relevant for simulation, it is know-how protected, or it is an instance of a released
		/// library type.
		/// </summary>
		private void ThrowExceptionIfSimulationCannotBeEnabled()
		{
			if(!AdditionalBinaryHelper.IsSimulationRelevant(this))
			{
				throw new InvalidOperationException($"PLC simulation is not supported for {Name}");
			}

			if(this.GetLanguageService<IIecplObjectProtection>().Protection == ProtectionMode.KnowHow)
			{
				throw new InvalidOperationException($"Simulation cannot be enabled due to the block {Name} is know how protected and locked.");
			}

			if(AdditionalBinaryHelper.GetCodeBlockFromTypeLibrary(CoreObject) != null)
			{
				throw new InvalidOperationException($"Simulation cannot be enabled due to the block {Name} is an instance of a released library type.");
			}
		}

		private bool SimulationSupportEnabled
		{
			// Write-only; the value goes directly into the IECPL expando data of the core object
			// and is never read back through this class.
			set { CoreObject.SetIECPLExpandoData("IecplSimulationSupportEnabled", value); }
		}

		/// <summary>Returns the value of the attribute with the given logical name.</summary>
		/// <param name="attribute">attribute</param>
		/// <param name="defaultValue">value when the attribute is undefined</param>
		public override bool GetBlockAttribute(BlockAttribute attribute, bool defaultValue)
		{
			// Two attributes are not kept in the expando set: BlockLocalErrorHandling is read from
			// the code block data and ImplicitRegisterPassing is the IsGlobal flag; defaultValue
			// is used only for attributes passed to the base.
			switch(attribute)
			{
				case BlockAttribute.BlockLocalErrorHandling:
					return CodeBlockData.BlockLocalErrorHandling;

				case BlockAttribute.ImplicitRegisterPassing:
					return IsGlobal;

				default:
					return base.GetBlockAttribute(attribute, defaultValue);
			}
		}

		public override void SetBlockAttribute(BlockAttribute attribute, bool newValue)
		{
			// Mirrors GetBlockAttribute; OnlySymbolicAccess is also routed here so that writes
			// made through the attribute API take the same path as the interface property.
			switch(attribute)
			{
				case BlockAttribute.BlockLocalErrorHandling:
					CodeBlockData.BlockLocalErrorHandling = newValue;
					break;

				case BlockAttribute.ImplicitRegisterPassing:
					IsGlobal = newValue;
					break;

				// The cast selects the explicit interface setter, which carries the library
				// ReportEvents rule; assigning the inherited property directly would skip it.
				case BlockAttribute.OnlySymbolicAccess:
					((IPlusCodeBlock) this).OnlySymbolicAccess = newValue;
					break;

				default:
					base.SetBlockAttribute(attribute, newValue);
					break;
			}
		}
		#endregion Overrides

		#region IPlusCodeBlock Members

		bool IPlusCodeBlock.OnlySymbolicAccess
		{
			get { return OnlySymbolicAccess; }
			set
			{
				// Nothing happens when the value is unchanged. In library or global library scope
				// the ReportEvents event flag is set to the opposite of the new value before the
				// source data is changed.
				if(value != OnlySymbolicAccess)
				{
					//if the move is executed in PLCLiby generation, we are in the correct context!
					if(PLC.PlcScope == PlcScope.Library || PLC.PlcScope == PlcScope.GlobalLibrary)
					{
						// The range test relies on the numeric order of OBKind, covering every
						// kind from OB55StatusInterrupt to OB57UpdateInterrupt; a block without OB
						// data (null Kind) fails the pattern and goes to the else branch.
						if(OBInfoData?.Kind is OBKind result && (result == OBKind.ProgramCycle || (result >= OBKind.OB55StatusInterrupt && result <= OBKind.OB57UpdateInterrupt) || result == OBKind.Startup))
						{
							//report events stay untouched for these OB kinds to keep the library conform
						}
						else
						{
							// Setting OnlySymbolicAccess to true therefore writes ReportEvents
							// false, which sets the bit of value 8 in EnableInitial, as the
							// ReportEvents case of SetValueWithoutCommand shows.
							SetValueWithoutCommand("ReportEvents", !value);
						}
					}

					// The source data is written last, so the library rule above has already run
					// when the change notification for OnlySymbolicAccess arrives in
					// FireWriteNotification.
					GeneralBlockSourceData.OnlySymbolicAccess = value;
				}
			}
		}
		#endregion IPlusCodeBlock Members

		#region Dynamic binding

		private BindingMode CopyProtectionMode
		{
			get { return GeneralBindingData.CopyProtectionMode; }
			set
			{
				// Every copy protection setter calls UpdateBinding immediately, so AdditionalMAC
				// always reflects the latest mode, assignment and serial number.
				GeneralBindingData.CopyProtectionMode = value;
				UpdateBinding();
			}
		}

		private AssignSerialNumber CopyProtectionAssignment
		{
			get { return GeneralBindingData.CopyProtectionAssignment; }
			set
			{
				GeneralBindingData.CopyProtectionAssignment = value;
				UpdateBinding();
			}
		}

		protected override string CopyProtectionSerialNumber
		{
			// A missing serial number reads as an empty string, which UpdateBinding pads to 16
			// spaces.
			get { return GeneralBindingData.CopyProtectionSerialNumber ?? string.Empty; }
			set
			{
				GeneralBindingData.CopyProtectionSerialNumber = value;
				UpdateBinding();
			}
		}

		/// <summary>
		/// Updates the additional block MAC
		/// </summary>
		public void UpdateBinding()
		{
			// Builds a 36 byte buffer from the block MAC, the serial number and the binding mode,
			// has the protection service compute a MAC over it and stores the result as
			// AdditionalMAC.
			var featureset = FeatureSetProvider;
			var fsError = featureset.GetFeatureSetError();
			// A feature set error is accepted only when there is none or when it carries the
			// WarningFlag bit; any other error aborts with BlockLogicException before anything is
			// changed.
			if(!(fsError == FeatureSetError.None || (fsError & FeatureSetError.WarningFlag) != 0))
			{
				throw new BlockLogicException("Error getting FeatureSetProvider!");
			}

			var internalFeatureSet = featureset.GetFeatureSet<IInternalFeatureSet>();
			// Without security support a stale AdditionalMAC is removed, except on a virtual PLC,
			// which still gets the binding MAC.
			if(!internalFeatureSet.IsSecuritySupported() && !PLC.IsVPlc)
			{
				RemoveExpandoBlockAttribute("AdditionalMAC");
				return;
			}

			// Layout: block MAC from offset 0, serial number as 16 ASCII bytes from offset 16,
			// binding mode as a 4 byte integer from offset 32.
			var dataToEncrypt = new byte[36];

			// Get the block mac. The mac calculation is only based on the interface and the immediates.
			var mac = (LoadableBinary as IPlusLoadableCodeBlockBinaryInternal)?.GetMAC(null);
			// Without a loadable binary or a MAC the method returns early and leaves any existing
			// AdditionalMAC as it is.
			if(mac == null)
			{
				return;
			}
			mac.CopyTo(dataToEncrypt, 0);

			// With BindingMode.None the serial number is ignored and 16 spaces are used, so a
			// stored serial does not change the MAC of an unbound block; a serial such as AB12
			// becomes AB12 followed by 12 spaces.
			var copyProtectionSerial = CopyProtectionMode == BindingMode.None ? "                " : CopyProtectionSerialNumber.PadRight(16, ' ');
			Encoding.ASCII.GetBytes(copyProtectionSerial).CopyTo(dataToEncrypt, 16);

			// The mode is written in the machine byte order that BitConverter uses.
			BitConverter.GetBytes((int)CopyProtectionMode).CopyTo(dataToEncrypt, 32);

			// Encrypt data
			IProtectionService protectionService = DlcLocater.LoadDlc<IProtectionService>("Siemens.Simatic.Lang.Blocks.DOLInternal.KnowHowProtectionService");
			byte[] bindingMac = protectionService.CalcMac(this, dataToEncrypt);

			SetExpandoBlockAttribute("AdditionalMAC", new CoreBlob(bindingMac));
		}

		#endregion

		#region DebugBlockInformation

		public string GetDebugInfoIFR()
		{
			// Returns null when the block has no debug information, because of the
			// null-conditional call.
			return ((IDebugInfoXmlAccess) DebugBlockInformation)?.ReadFromString();
		}

		public bool SetDebugInfoIFR(string xml)
		{
			// Returns whatever SetIFR returns for the given XML.
			return SetIFR(xml);
		}

		#endregion DebugBlockInformation

		#region OBInfoData

		private void TrySetPipValue(uint pipValue)
		{
			// A PIP value of 0 is rejected with ArgumentException; values outside the valid range
			// are ignored without a message, and an equal value fires no event and no timestamp.
			if(pipValue == 0)
			{
				throw new ArgumentException("The PIP value must be not 0");
			}
			// Only a real change writes PIP, fires the PIP property event and triggers the
			// structure timestamp.
			if(OBInfoData.IsPipWithinValidRange(pipValue))
			{
				IPlusOBDataInternal configData = OBInfoData;
				if(configData.PIP != pipValue)
				{
					configData.PIP = pipValue;
					FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "PIP");
					TriggerTimestamp(TimestampType.StructureModifiedTimestamp, DateTime.MinValue);
				}
			}
		}

		internal bool TrySetSynchronousPIPValue(uint pipValue, out string errMsg)
		{
			// Out-of-range values return false with a message; a valid value for a
			// non-synchronous-cycle OB returns true without changing anything.
			if(OBInfoData.IsPipWithinValidRange(pipValue))
			{
				bool hasChanged = false;
				if(OBInfoData.OBSyncCycleEventData.IsSynchronousCycleOB)
				{
					Siemens.Welrator.Lang.BlockHandling.DAC.PipUtilities pipUtilities = new Siemens.Welrator.Lang.BlockHandling.DAC.PipUtilities();
					// The first entry of the stored AllowedPIP list is compared to decide whether
					// to fire events; the list is then replaced by a list holding only the new
					// value, even when nothing changed.
					List<uint> allowedPipValues = pipUtilities.GetPipListFromBinaryBlob((CoreBlob)GetExpandoBlockAttribute("SyncCycleObAllowedPIP"));
					if(allowedPipValues[0] != pipValue)
					{
						hasChanged = true;
					}
					// Example: stored list 3, 5 and new value 3 gives no event, but the stored
					// list still shrinks to just 3.
					CoreBlob pipBinaryBlob = pipUtilities.InitializeBinaryBlobFromPipList(new List<uint>() {pipValue});
					SetExpandoBlockAttribute("SyncCycleObAllowedPIP", pipBinaryBlob); // This attribute corresponds to the property AllowedPIP
					if(hasChanged)
					{
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "AllowedPIP");
						TriggerTimestamp(TimestampType.StructureModifiedTimestamp, DateTime.MinValue);
					}
				}
			}
			else
			{
				// errMsg is assigned on both paths, as the out parameter requires.
				errMsg = string.Format("Given <{0}> pip value is out of range.", pipValue);
				return false;
			}
			errMsg = string.Empty;
			return true;
		}

		#endregion OBInfoData

		#region Import/Export

		#region Export

		protected override void ImportXML(XmlReader reader, ImportFlags flags, String version, Boolean schemaValid, VELVOTROLibraryCreationLog log)
		{
			if(reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			// Example: flags Library alone give isLibraryImport and renumberingImport both true;
			// Library together with PlcUserLibrary give isLibraryImport false and
			// renumberingImport true.
			bool isLibraryImport = (flags & (ImportFlags.Library | ImportFlags.PlcUserLibrary)) == ImportFlags.Library;
			bool renumberingImport = (flags & ImportFlags.Library) == ImportFlags.Library;

			// All import steps run inside the ImportContext, which is disposed when the import
			// finishes or throws.
			using(new ImportContext(this))
			{
				// check which type of XML the reader has
				if(XmlNodeType.Element == reader.NodeType && "S7CODEBLOCK" == reader.Name)
				{
					// The attributes are read only when the reader stands on an S7CODEBLOCK start
					// element; any other node goes straight on to the steps after this block.
					bool hasNamespace = false;

					// HasNamespace is read before Name because ImportSetName needs it to interpret
					// the name.
					if(reader.MoveToAttribute("HasNamespace"))
					{
						hasNamespace = Boolean.Parse(reader.Value);
					}

					if(reader.MoveToAttribute("Name"))
					{
						ImportSetName(reader.Value, flags, hasNamespace);
					}

					if(reader.MoveToAttribute("DisplayName") & isLibraryImport)
					{
						CoreObject.SetIECPLExpandoData("LibraryPartDisplayName", reader.Value);
					}

					if(reader.MoveToAttribute("Modified"))
					{
						// Modified is parsed as UTC, matching the way ExportXML writes it.
						TimestampData.Modified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
					}

					// Empty Comment and Title attributes are skipped, so they cannot clear text
					// that is already set.
					if(reader.MoveToAttribute("Comment") && reader.Value.IsNotNullOrEmpty())
					{
						Header.Comment = reader.Value;
						GeneralBlockSourceData.Comment.DefaultText = reader.Value;
					}

					if(reader.MoveToAttribute("Title") && reader.Value.IsNotNullOrEmpty())
					{
						Header.Title = reader.Value;
						var title = ICoreAttributes.Comment; // may have been set by Comment already, in this case: retain
						title.DefaultText = reader.Value;
						ICoreAttributes.Comment = title;
					}

					if(reader.MoveToAttribute("TargetContext"))
					{
						GeneralBlockSourceData.TargetGroup = TargetContextUtilities.TargetContextToTargetGroup(reader.Value);
					}

					if(reader.MoveToAttribute("SkipDuringMake"))
					{
						bool skipDuringMake;
						// SkipDuringMake, TOBlockSetNumber, System and LibraryConformant throw
						// InvalidDataException on unparsable values, while BlockLanguageLevel and
						// the SymbolInformation values below are silently skipped.
						if(!bool.TryParse(reader.Value, out skipDuringMake))
						{
							throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute SkipDuringMake");
						}
						GeneralBlockSourceData.SkipDuringMake = skipDuringMake;
					}

					if(reader.MoveToAttribute("TOBlockSetNumber"))
					{
						int resourceMode;
						if(!int.TryParse(reader.Value, out resourceMode))
						{
							throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute TOBlockSetNumber");
						}
						// Any positive number sets the TimeResource flag and 0 or a negative
						// number clears it; other resource flags stay as they are. Example: 1 sets
						// it, 0 clears it.
						GeneralBlockSourceData.ResourceHandling = unchecked((resourceMode > 0)
							? (GeneralBlockSourceData.ResourceHandling | ResourceType.TimeResource)
							: (GeneralBlockSourceData.ResourceHandling & ~ResourceType.TimeResource));
					}

					if(reader.MoveToAttribute("System"))
					{
						bool system;
						if(!bool.TryParse(reader.Value, out system))
						{
							throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute System");
						}
						SetBlockAttribute(BlockAttribute.IsGlobal, system);
					}

					// TargetFamily and LibraryConformant are only accepted when the flags are not
					// a plain library import.
					if(reader.MoveToAttribute("TargetFamily"))
					{
						if(isLibraryImport)
						{
							throw new BlockLogicException("Specify TargetFamily only for global library XML!");
						}
						SetExpandoBlockAttribute("TargetFamily", reader.Value);
					}

					long languageLevel;
					if(reader.MoveToAttribute("BlockLanguageLevel") && Int64.TryParse(reader.Value, out languageLevel))
					{
						SetExpandoBlockAttribute("BlockLanguageLevel", languageLevel);
					}

					if(reader.MoveToAttribute("LibraryConformant"))
					{
						if(isLibraryImport)
						{
							throw new BlockLogicException("Specify 'LibraryConformant' only for global library XML!");
						}
						bool b;
						if(!bool.TryParse(reader.Value, out b))
						{
							throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute LibraryConformant");
						}
						// Written through the property, so the compiler settings XML is saved
						// right away.
						CalleeRenumberingPossible = b;
					}

					// This check comes after LibraryConformant has been read, so a user library
					// import without LibraryConformant true fails here.
					if((flags & ImportFlags.PlcUserLibrary) == ImportFlags.PlcUserLibrary && !CalleeRenumberingPossible)
					{
						throw new BlockLogicException("global library element is not libraryconformant!");
					}

					if(reader.MoveToAttribute("OpnsCustomer"))
					{
						SetCoreExpandoBlockAttribute("OpnsCustomer", reader.Value);
					}

					// The parent type decides whether SystemBlockFolderName is required: it is
					// mandatory under an instruction, and in a plain library import it is allowed
					// only there and must not be empty.
					ICoreObject parent = CoreObject.GetParent();
					if(reader.MoveToAttribute("SystemBlockFolderName"))
					{
						if(isLibraryImport && !parent.GetObjectType().IsTypeOf(IECPLInstructionData.FullName))
						{
							throw new BlockLogicException("SystemBlockFolderName is only allowed in instructions.");
						}
						if(!string.IsNullOrEmpty(reader.Value))
						{
							SetExpandoBlockAttribute("LibrarySystemBlockFolder", reader.Value);
						}
						else if(isLibraryImport)
						{
							throw new BlockLogicException("attribute value of SystemBlockFolderName is empty.");
						}
					}
					else if(parent.GetObjectType().IsTypeOf(IECPLInstructionData.FullName))
					{
						throw new BlockLogicException("SystemBlockFolderName is mandatory for instructions.");
					}

					int symbolInformationRequested;
					if(reader.MoveToAttribute("SymbolInformationRequested") && int.TryParse(reader.Value, out symbolInformationRequested))
					{
						SetExpandoBlockAttribute("SymbolInformationRequested", symbolInformationRequested);
					}

					int symbolInformationPathRequested;
					if(reader.MoveToAttribute("SymbolInformationPathRequested") && int.TryParse(reader.Value, out symbolInformationPathRequested))
					{
						SetExpandoBlockAttribute("SymbolInformationPathRequested", symbolInformationPathRequested);
					}
				}

				// Moves past the element's attributes to the next node, so BaseImportXML starts
				// after the S7CODEBLOCK start tag.
				reader.Read();

				// Export projects without feature set may set some ESLevels.
				if(!ApplicationContext<PlcLibraryGeneration>.IsRunning && InternalFeatureSet != null)
				{
					// Outside PLC library generation, and only with a feature set, the ES levels
					// are overwritten with 2 and the feature set's major versions, replacing
					// values read from the XML above.
					var iecplExpandoData = CoreObject.GetIECPLExpandoData();
					iecplExpandoData.SetAttribute("BlockLanguageLevel", 2L);
					iecplExpandoData.SetAttribute("TargetFamily", ControllerTargetFamily);
					iecplExpandoData.SetAttribute("ESFunctionalityLevel", (long)InternalFeatureSet.GetESFunctionalityLevel().Major);
					iecplExpandoData.SetAttribute("ESLanguageLevel", (long)InternalFeatureSet.GetESLanguageLevel().Major);
				}

				BaseImportXML(reader, flags, version, schemaValid, log);
				// Runs after BaseImportXML so it can check the binary that the base import may
				// have read; it only fills in a work memory value of 0.
				AdjustWorkMemoryRequired();

				if(CoreObject.Context.EnvironmentType == EnvironmentType.PredefinedLibrary)
				{
					// Blocks in a predefined library are opened to all standard families whatever
					// TargetContext the XML held.
					GeneralBlockSourceData.TargetGroup = TargetGroup.AllStandardFamilies;
				}

				if(Blocktype == BlockClass.OrgBlock)
				{
					if(renumberingImport)
					{
						// Renumbering imports set PIP to ushort.MaxValue and skip all other OB
						// handling below.
						OBInfoData.PIP = ushort.MaxValue;
					}
					else
					{
						if((Subtype == "OB") && (Number == 1))
						{
							// Example: a block with subtype OB and number 1 gets the ProgramCycle
							// subtype.
							ICoreAttributes.Subtype = "OB.ProgramCycle";
						}

						// Add an OB event if not already there
						IOBEventManager obEventManager = this.GetLanguageService<IOBEventManager>();
						// An OB without events gets a default event handler and its OB attributes;
						// a null event manager leaves events null and skips this.
						ICoreObjectCollection? events = obEventManager?.GetEvents(CoreObject);
						if(events != null && events.Count == 0)
						{
							obEventManager.AddEventHandler(CoreObject);
							OrganisationBlockCreationUtil.SetAttributesOfOrganisationblock(this, obEventManager);
						}

						bool fpWasResetted;
						// When a property container provider id exists, the property container is
						// rebuilt, because the imported data may have left it incomplete.
						string fpIdentifier = this.GetCommonService<ICompilerDescriptionService>(BlockWorkingContext).GetLanguageServiceId(this, "Siemens.Simatic.PlcLanguages.BlockLogic.IIECPLPropertyContainerProvider", out fpWasResetted);
						if(!String.IsNullOrEmpty(fpIdentifier))
						{
							// Reinitialize properties because they may be incomplete.
							ResetPropertyContainer();
						}
					}
				}

				// After a normal import the block is marked as needing a link, except for a system
				// element, which keeps its state.
				if(!renumberingImport && !ImportOfSystemElement())
				{
					CurrentChangeState = ChangeState.LoadableBinaryNotLinked;
				}
			}
		}

		private bool ImportOfSystemElement()
		{
			// A block counts as a system element only if it is system protected, has no password,
			// is not derived from another block and has no sources; each check that fails returns
			// false at once.
			if(this.ICoreAttributes.Protection != ProtectionMode.SystemProtection)
			{
				return false;
			}
			if(!string.IsNullOrEmpty(this.ICoreAttributes.Password))
			{
				return false;
			}

			if(CoreObject.GetLinkedObject(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.IsDerivedFrom) != null)
			{
				return false;
			}

			if(CoreObject.HasLinks(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.Sources))
			{
				return false;
			}

			return true;
		}

		protected override void ExportXML(XmlWriter xw, ExportFlags flags)
		{
			if(xw == null)
			{
				throw new ArgumentNullException("xw");
			}

			// The ident manager registration stays active for the whole export and is disposed at
			// the end of the using block.
			using(IdentManager.Register(IdentManagerRegisterMode.ExportXmlOffline))
			{
				// The Library flag selects the S7CODEBLOCK format; without it the development
				// format is written by ExportDevXML.
				if((flags & ExportFlags.Library) == ExportFlags.Library)
				{
					AssertBlockIsNotInUnit();

					// All attributes are written before ExportComment and the HEADER child,
					// because an XmlWriter accepts attributes only before any content of the
					// element.
					xw.WriteStartElement("S7CODEBLOCK");

					xw.WriteAttributeString("TargetContext", TargetContext);
					LibraryExportBlockName(xw);
					LibraryExportBlockDisplayName(xw);

					if(GetExpandoBlockAttribute("BlockLanguageLevel") != null)
					{
						xw.WriteAttributeString("BlockLanguageLevel", ((long)GetExpandoBlockAttribute("BlockLanguageLevel")).ToString());
					}
					if((flags & ExportFlags.PlcUserLibrary) == ExportFlags.PlcUserLibrary)
					{
						if(GetExpandoBlockAttribute("TargetFamily") != null)
						{
							xw.WriteAttributeString("TargetFamily", (string)GetExpandoBlockAttribute("TargetFamily"));
						}
						xw.WriteAttributeString("LibraryConformant", CalleeRenumberingPossible.ToString().ToLowerInvariant());
					}

					// Modified is written as UTC so that ImportXML can read it back with the same
					// mode.
					xw.WriteAttributeString("Modified", XmlConvert.ToString(TimestampData.Modified, XmlDateTimeSerializationMode.Utc));

					xw.WriteAttributeString("Title", Header.Title);

					// Only a set TimeResource flag is exported, as 1; ImportXML treats a missing
					// attribute as leaving the flag unchanged.
					if(GeneralBlockSourceData.ResourceHandling.HasFlag(ResourceType.TimeResource))
					{
						xw.WriteAttributeString("TOBlockSetNumber", "1");
					}

					if(SymbolInformationRequested > 0)
					{
						xw.WriteAttributeString("SymbolInformationRequested", SymbolInformationRequested.ToString());
					}

					if(SymbolInformationPathRequested > 0)
					{
						xw.WriteAttributeString("SymbolInformationPathRequested", SymbolInformationPathRequested.ToString());
					}

					// The order here is attributes, library-specific XML, comment, HEADER and base
					// library content, then the closing S7CODEBLOCK tag.
					ExportLibrarySpecificXml(xw);

					ExportComment(xw);

					xw.WriteStartElement("HEADER");
					ExportLibraryHeader(xw, flags);
					xw.WriteEndElement();

					BaseExportLibraryXML(xw, flags);

					xw.WriteEndElement();
				}
				else
				{
					ExportDevXML(xw, flags);
				}
			}
		}

		private void AssertBlockIsNotInUnit()
		{
			// Throws for a block placed in any unit other than the default unit; blocks outside
			// units pass.
			ISwUnitCodeElement unitCodeElement = UnitCodeElement;
			if(unitCodeElement != null && !unitCodeElement.Unit.IsDefaultUnit)
			{
				throw new BlockLogicException("Units in SysLib-export?");
			}
		}

		protected override void ExportXmlPerFile(XmlWriter writer)
		{
			// Per-file export always uses the library format.
			ExportXML(writer, ExportFlags.Library);
		}

		#endregion Export


		#region Methods


		void AdjustWorkMemoryRequired()
		{
			if(m_PlusLoadableBinary == null)//instruction or library element
			{
				return;
			}

			if(m_PlusLoadableBinary.WorkMemoryRequired == 0)//not imported from library or given value is wrong, take instruction value as base
			{
				// Example: a binary work length of 1000 with header size 0 and a reducing factor
				// of 2 gives a stored value of 500; unlike AdaptWorkMemoryLength, the header is
				// divided as well here.
				long baseWorkMemory = CalculateWorkMemoryLengthInternal(GetBlockHeaderSize());
				baseWorkMemory = System.Convert.ToInt64(baseWorkMemory / GetWorkMemoryReducingFactor());
				m_PlusLoadableBinary.WorkMemoryRequired = baseWorkMemory;
			}
		}

		public int SymbolInformationRequested
		{
			// An unset attribute reads as 0, meaning not requested.
			get { return CoreObject.GetIECPLExpandoData("SymbolInformationRequested", 0 /* not requested */); }
			set
			{
				// Negative values are raised to 0, and setting 0 removes the attribute by storing
				// null instead of writing a zero.
				var finalValue = Math.Max(0 /* not requested */, value);
				int oldValue = SymbolInformationRequested;
				if(finalValue != oldValue)
				{
					// Storing the boxed null clears the attribute, so exports later skip it
					// because the value is not greater than 0.
					object valueToSet = finalValue == 0 ? (int?)null : finalValue;
					SetExpandoBlockAttribute("SymbolInformationRequested", valueToSet);

					// 0 means 'not requested'. New non-zero value requires make.
					if(finalValue <= 1)
					{
						MakeUtilities.MarkCallersForMake(CoreObject, MakeLevel.NotNecessary, MakeLevel.RequestSymbolInformation);
					}
				}
			}
		}

		public int SymbolInformationPathRequested
		{
			get { return CoreObject.GetIECPLExpandoData("SymbolInformationPathRequested", 0 /* not requested */); }
			set
			{
				var finalValue = Math.Max(0 /* not requested */, value);
				int oldValue = SymbolInformationPathRequested;
				if(finalValue != oldValue)
				{
					object valueToSet = finalValue == 0 ? (int?)null : finalValue;
					SetExpandoBlockAttribute("SymbolInformationPathRequested", valueToSet);

					// 0 means 'not requested'. New non-zero value requires make.
					if(finalValue <= 1)
					{
						MakeUtilities.SetMakeLevel(CoreObject, MakeLevel.CalleeReset, true);
					}
				}
			}
		}

		/// <summary>
		/// See base class.
		/// </summary>
		public override uint LocalClassicDataLength { get; set; }

		/// <summary>
		/// See base class.
		/// </summary>
		public override uint LocalTypesafeDataLength { get; set; }

		/// <summary>
		/// See base class.
		/// </summary>
		public override IBaseLoadableBinary LoadableBinary
		{
			// Only loads an existing binary and never creates one, so the result can be null;
			// GetOrCreateLoadableBinary is the creating path.
			get { return m_PlusLoadableBinary ?? (m_PlusLoadableBinary = PlusLoadableBinary.GetExistingLoadableBinary(this)); }
		}

		public override IBaseLoadableBinary GetOrCreateLoadableBinary()
		{
			// A cached binary that is no longer valid is replaced too, not only a missing one.
			if(m_PlusLoadableBinary == null || !m_PlusLoadableBinary.IsValid)
			{
				m_PlusLoadableBinary = PlusLoadableBinary.GetOrCreateLoadableBinary(this);
			}
			return m_PlusLoadableBinary;
		}

		public bool PatchOOPVTable(int blockNumber, uint offset)
		{
			if(blockNumber <= 0)//0 is INVALID
			{
				return false;
			}

			// Works on the immediate long table of the binary and writes the changed table back
			// with SetCommonBinaryData.
			IPlusLoadableCodeBlockBinary loadableBinary = LoadableBinary as IPlusLoadableCodeBlockBinary;
			if(loadableBinary == null)
			{
				return false;
			}

			byte[] immediateLongTable = loadableBinary.ImmediateLongTable;
			// offset is divided by 8 to get a byte index, and both bytes at that index must lie
			// inside the table. Example: offset 80 gives index 10, so the table needs more than 11
			// bytes.
			if(unchecked((offset / 8) + 1) >= immediateLongTable.Length)
			{
				return false;
			}

			// Writes the low 16 bits of blockNumber in BitConverter byte order; numbers above
			// 65535 lose their high bits in the ushort cast.
			Array.Copy(BitConverter.GetBytes((ushort)blockNumber), 0, immediateLongTable, offset / 8, sizeof(ushort)); // low word
			loadableBinary.SetCommonBinaryData(immediateLongTable);

			return true;
		}

		public bool CalculateAndStoreBinaryLengths()
		{
			// Both lengths are calculated first; IdentESLength is stored even if the block size
			// check then fails.
			int blockHeaderSize = GetBlockHeaderSize();

			long newWorkMemoryLength = CalculateWorkMemoryLengthInternal(blockHeaderSize);

			long identESLength;
			long newLoadMemoryLength = CalculateLoadMemoryLengthInternal(out identESLength);
			if(identESLength > 0)
			{
				SetExpandoBlockAttribute("IdentESLength", identESLength);
			}

			int maxLength;
			// The limit is checked against the unreduced work memory length, before
			// AdaptWorkMemoryLength applies the reducing factor.
			if(!CheckBlockSize(newWorkMemoryLength, out maxLength))
			{
				var parameters = new MessageCellParameters(null, newWorkMemoryLength, maxLength);
				FeedbackContext.Log("FeedbackBlocklogic", "BL_WORKMEMORY_OF_BLOCK", DisplayStrategy.Both, parameters);
				return false;
			}

			// Only the reduced work length is stored, while the load length is stored as
			// calculated.
			newWorkMemoryLength = AdaptWorkMemoryLength(newWorkMemoryLength, blockHeaderSize);
			m_PlusLoadableBinary.WorkMemoryRequired = newWorkMemoryLength;
			m_PlusLoadableBinary.LoadMemoryRequired = newLoadMemoryLength;
			return true;
		}

		private bool CheckBlockSize(long blockLength, out int maxLength)
		{
			maxLength = 0;
			if(ControllerTarget == null)//should never happen since GetWorkMemoryLength/GetLoadMemoryLength should not called in Classic or simulation environment
			{
				return true;
			}

			// The maximum length comes from the controller's MDD edit attributes, chosen by block
			// class.
			IMDDServiceEdit mddServiceEdit = PLC.MDD.EditAttributes;
			switch(Blocktype)
			{
				case BlockClass.OrgBlock:
				{
					maxLength = mddServiceEdit.MaxOBLen;
					break;
				}
				case BlockClass.FunctionBlock:
				{
					maxLength = mddServiceEdit.MaxFBLen;
					break;
				}
				case BlockClass.Function:
				{
					maxLength = mddServiceEdit.MaxFCLen;
					break;
				}
			}

			// The long length is converted to int before the comparison with the limit.
			return (Convert.ToInt32(blockLength))<= maxLength;
		}

		public override bool ConvertTo(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage)
		{
			// The language convert frame is obtained from the DLC resolver and disposed once the
			// conversion returns.
			using(var languageConvertFrame = (IDisposable)BlockWorkingContext.DlcResolver.Get<ILanguageConvertBlockDlc>().GetNewPlusCodeBlockLanguageConvertFrame(this, GetDefaultFeedbackContext()))
			{
				return ((ILanguageConvertFrame)languageConvertFrame).ConvertTo(convertToLanguage);
			}
		}

		#endregion Methods



		#region Export/Import blocks into/from librarys

		void IPropertyDirectAccess.SetValueWithoutCommand(string attribute, object value)
		{
			SetValueWithoutCommand(attribute, value);
		}

		protected override void SetValueWithoutCommand(string attribute, object value)
		{
			// A null value is ignored for every attribute.
			if(value == null)
			{
				return;
			}

			switch(attribute)
			{
				// The language is converted only when it differs from the current one or when the
				// compile units do not all use the same language; unsupported value types do
				// nothing.
				case "BlockLanguage"://don't fire ICoreObject.Update here, according to PogAdapterDictionaryBase
				case "LanguageType":
				{
					if(value is String)
					{
						if(LanguageString.ToString() == (String) value && IsAllCompileUnitsOfSameProgrammingLanguage(value))
						{
							break;
						}
					}
					else if(value is MultiLanguageString)
					{
						if(LanguageString.Equals((MultiLanguageString) value) && IsAllCompileUnitsOfSameProgrammingLanguage(value))
						{
							break;
						}
					}
					else if(value is Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage || value is Int32 || value is Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)
					{
						if(Language == (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage) value && IsAllCompileUnitsOfSameProgrammingLanguage(value))
						{
							break;
						}
					}
					else
					{
						// Any other value type leaves the switch without flushing or converting.
						break;
					}
					//trigger conversion process
					Flush();
					// Flush runs first so pending edits are stored before the conversion; the
					// fingerprint is invalidated even when no language service exists.
					IProgrammingLanguageService languageService = this.GetLanguageService<IProgrammingLanguageService>();
					if(languageService != null)
					{
						if(value is String)
						{
							ConvertTo(languageService.GetNewProgrammingLanguage(CoreObject, (MultiLanguageString)(String)value));
						}
						else if(value is MultiLanguageString)
						{
							ConvertTo(languageService.GetNewProgrammingLanguage(CoreObject, (MultiLanguageString)value));
						}
						else if(value is Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage || value is Int32 || value is Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)
						{
							ConvertTo((Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)value);
						}
					}
					CoreObject.InvalidateFingerprint(FingerprintId.General);
					break;
				}
				case "Number":
				{
					// Number changes go through SetNumberByProperty, so the number-dependent
					// updates of the base class apply.
					SetNumberByProperty(value);
					break;
				}
				case "AutoNumber":
				{
					bool boolValue;
					// AutoNumber and BlockLocalErrorHandling accept bool or string; Boolean.Parse
					// throws on strings other than true or false in any letter case.
					if(value is bool)
					{
						boolValue = (bool) value;
					}
					else if(value is String)
					{
						boolValue = Boolean.Parse((String) value);
					}
					else
					{
						break;
					}

					AutoNumber = boolValue;
					CoreObject.InvalidateFingerprint(FingerprintId.General);
					break;
				}
				case "BlockLocalErrorHandling":
				{
					bool boolValue;
					if(value is bool)
					{
						boolValue = (bool) value;
					}
					else if(value is String)
					{
						boolValue = Boolean.Parse((String) value);
					}
					else
					{
						break;
					}
					// Here the fingerprint is invalidated before the attribute is written, for
					// every accepted value, even an unchanged one.
					CoreObject.InvalidateFingerprint(FingerprintId.General);
					SetBlockAttribute(BlockAttribute.BlockLocalErrorHandling, boolValue);
					break;
				}
				case "Priority":
				{
					int intValue;
					if(value is Int32)
					{
						intValue = (Int32) value;
					}
					else if(value is String)
					{
						intValue = int.Parse((string) value);
					}
					else
					{
						break;
					}

					// Negative priorities are ignored; int.Parse throws on strings that are not
					// numbers.
					if(intValue < 0)
					{
						break;
					}

					// The event data is looked up without an event name; without an event manager
					// or event data nothing changes.
					IOrganizationBlockEventDataAttributes eventData = GetEventDataFromOB<IOrganizationBlockEventDataAttributes>(this, null);
					if(eventData != null && eventData.Priority != intValue)
					{
						eventData.Priority = intValue;
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "Priority");
						OBInfoManager.TriggerEventTimeStamp(eventData.CoreObject);
					}
					break;
				}
				case "TaskGroupName":
				{
					string strValue = value as string;
					if(strValue == null)
					{
						break;
					}

					IOrganizationBlockEventDataAttributes eventData = GetEventDataFromOB<IOrganizationBlockEventDataAttributes>(this, null);
					if(eventData != null && eventData.TaskGroupName != strValue)
					{
						eventData.TaskGroupName = strValue;
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "TaskGroupName");
						OBInfoManager.TriggerEventTimeStamp(eventData.CoreObject);
					}
					break;
				}
				case "Threshold":
				{
					// Threshold and MaxBufferedEvents accept int or string, and Convert.ToInt32
					// throws on a string that is not a number.
					if(!(value is Int32) && !(value is String))
					{
						break;
					}

					int newThreshold = Convert.ToInt32(value);
					IOrganizationBlockEventDataAttributes eventData = GetEventDataFromOB<IOrganizationBlockEventDataAttributes>(this, null);
					if(eventData != null && eventData.Threshold != newThreshold)
					{
						eventData.Threshold = newThreshold;
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "Threshold");
						OBInfoManager.TriggerEventTimeStamp(eventData.CoreObject);
					}
					break;
				}
				case "MaxBufferedEvents":
				{
					if(!(value is Int32) && !(value is String))
					{
						break;
					}

					int newNumber = Convert.ToInt32(value);
					IOrganizationBlockEventDataAttributes eventData = GetEventDataFromOB<IOrganizationBlockEventDataAttributes>(this, null);
					if(eventData != null && eventData.MaxBufferedEvents != newNumber)
					{
						eventData.MaxBufferedEvents = newNumber;
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "MaxBufferedEvents");
						OBInfoManager.TriggerEventTimeStamp(eventData.CoreObject);
					}
					break;
				}
				case "TimeError":
				{
					if(!(value is Int32) && !(value is String) && !(value is Boolean))
					{
						break;
					}

					// TimeError is stored as Threshold 1 or 0 and counts as changed only when its
					// truth differs from Threshold != 0. Example: Threshold 5 with TimeError true
					// changes nothing.
					bool newError = Convert.ToBoolean(value);
					IOrganizationBlockEventDataAttributes eventData = GetEventDataFromOB<IOrganizationBlockEventDataAttributes>(this, null);
					if(eventData != null && (newError != (eventData.Threshold != 0)))
					{
						eventData.Threshold = (newError ? 1 : 0);
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "TimeError");
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "Threshold");
						OBInfoManager.TriggerEventTimeStamp(eventData.CoreObject);
					}
					break;
				}
				case "ReportEvents":
				{
					if(!(value is Int32) && !(value is String) && !(value is Boolean))
					{
						break;
					}

					// The bit of value 8 in EnableInitial is cleared when reporting is switched on
					// and set when it is switched off; an unchanged bit fires no event.
					bool newReport = Convert.ToBoolean(value);
					IOrganizationBlockEventDataAttributes eventData = GetEventDataFromOB<IOrganizationBlockEventDataAttributes>(this, null);
					if(eventData == null)
					{
						break;
					}

					bool modified = false;
					if(newReport)
					{
						if((eventData.EnableInitial & 8) != 0)
						{
							eventData.EnableInitial ^= 8;
							modified = true;
						}
					}
					else
					{
						if((eventData.EnableInitial & 8) == 0)
						{
							eventData.EnableInitial |= 8;
							modified = true;
						}
					}

					if(!modified)
					{
						break;
					}
					FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "ReportEvents");
					OBInfoManager.TriggerEventTimeStamp(eventData.CoreObject);
					break;
				}
				case "IsochronApplicationCycle":
				{
					// The value is treated as a number to be multiplied by 1000; example: 0.5
					// becomes 500 before SetIsochronApplicationCycle is called.
					float doubleValue;
					if(value is Single)
					{
						doubleValue = (Single) value;
						// Values whose product with 1000 would reach Single.MaxValue are ignored.
						if(doubleValue*1000d >= Single.MaxValue)
						{
							break;
						}
					}
					else if(value is MultiLanguageString)
					{
						// An unparsable string returns from the method directly instead of
						// breaking; nothing happens after the switch in either case.
						if(!Single.TryParse(((MultiLanguageString)value).ToString(), out doubleValue))return;
					}
					else
					{
						break;
					}

					var ms = doubleValue * 1000; // ms
					SetIsochronApplicationCycle(ms);
					break;
				}
				case "IsochronDelayTime":
				{
					double doubleValue;
					if(value is double)
					{
						doubleValue = (double) value;
					}
					else if(value is String)
					{
						doubleValue = Double.Parse((String)value);
					}
					else
					{
						break;
					}

					ICoreObjectCollection eventsCollection = this.GetLanguageService<IOBEventManager>()?.GetEvents(CoreObject);
					// Applies only with exactly one event and a non-negative value.
					if(eventsCollection?.Count == 1 && doubleValue >= 0)
					{
						bool modified = false;
						// The value is multiplied by 1000000 before truncation to uint; example:
						// 0.25 becomes 250000.
						uint finalValue = (uint)(doubleValue*1000000);
						Siemens.Welrator.Lang.Blocks.DOL.IOBSyncCycleEventData syncCycleAttributes = OBInfoData.OBSyncCycleEventData;
						if(syncCycleAttributes.ApplicationSelectedDelayTime != finalValue)
						{
							syncCycleAttributes.ApplicationSelectedDelayTime = finalValue;
							modified = true;
						}

						// The property event fires even when the value was unchanged, but the
						// event timestamp is triggered only on a real change.
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "IsochronDelayTime");

						if(modified)
						{
							OBInfoManager.TriggerEventTimeStamp(eventsCollection[0]);
						}
					}
					break;
				}
				case "IsochronAutomaticMinimum":
				{
					bool automaticMinimum;
					if(value is bool)
					{
						automaticMinimum = (bool) value;
					}
					else if(value is String)
					{
						automaticMinimum = Boolean.Parse((String) value);
					}
					else
					{
						break;
					}

					ICoreObjectCollection eventsCollection = this.GetLanguageService<IOBEventManager>()?.GetEvents(CoreObject);
					if(eventsCollection?.Count == 1)
					{
						bool modified = false;
						ISynchronousCycleEventData syncEventData = eventsCollection[0].GetAttributeSet<ISynchronousCycleEventData>();

						if(syncEventData.AutomaticMinimum != automaticMinimum)
						{
							syncEventData.AutomaticMinimum = automaticMinimum;
							// Switching the automatic minimum on also copies the HWCN configured
							// delay into the application selected delay, which is why both
							// property events fire.
							if(syncEventData.AutomaticMinimum)
							{
								var syncCycleAttributes = OBInfoData.OBSyncCycleEventData;
								syncCycleAttributes.ApplicationSelectedDelayTime = syncCycleAttributes.HWCNConfiguredDelayTime;
							}

							modified = true;
						}
						if(modified)
						{
							FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "IsochronAutomaticMinimum");
							FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "IsochronDelayTime");
							OBInfoManager.TriggerEventTimeStamp(eventsCollection[0]);
						}
					}
					break;
				}
				case "IsochronIOsystemNumber":
				{
					uint uintValue;
					if(value is uint)
					{
						uintValue = (uint) value;
					}
					else if(value is string)
					{
						uintValue = uint.Parse((string) value);
					}
					else
					{
						break;
					}

					ICoreObjectCollection eventsCollection = this.GetLanguageService<IOBEventManager>()?.GetEvents(CoreObject);
					// Only a block with exactly one event takes a new IO system number, and only a
					// different number fires the event and timestamp.
					if(eventsCollection?.Count == 1)
					{
						var syncEventData = eventsCollection[0].GetAttributeSet<ISynchronousCycleEventData>();
						if(syncEventData.IOsystemNumber != uintValue)
						{
							syncEventData.IOsystemNumber = uintValue;

							FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "IOsystemNumber");
							OBInfoManager.TriggerEventTimeStamp(eventsCollection[0]);
						}
					}
					break;
				}
				case "IsochronDistributedIO":
				{
					// IsochronDistributedIO is accepted but not stored.
					break;
				}
				case "CyclicTime":
				{
					int intValue;
					if(value is Int32)
					{
						intValue = (int) value;
					}
					else if(value is string)
					{
						intValue = int.Parse((string) value);
					}
					else
					{
						break;
					}

					IOBEventManager eventManager = this.GetLanguageService<IOBEventManager>();
					// Needs exactly one cyclic interrupt event and a non-negative value; otherwise
					// the switch ends.
					ICoreObject[] cicEvents = eventManager != null ? eventManager.GetEvents(CoreObject, CyclicInterruptEventData.FullName) : null;
					if(cicEvents == null || cicEvents.Length != 1 || intValue < 0)
					{
						break;
					}

					ICyclicInterruptEventData cicEventData = cicEvents[0].GetAttributeSet<ICyclicInterruptEventData>();
					if(cicEventData.CyclicTime != intValue)
					{
						cicEventData.CyclicTime = intValue;
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "CyclicTime");
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "CyclicTimeUs");
						OBInfoManager.TriggerEventTimeStamp(cicEvents[0]);

						// A missing ESLanguageLevel converts to 0, so blocks without the attribute
						// also get the structure timestamp, as do blocks with level 11.
						long eSLanguageLevel = Convert.ToInt64(GetExpandoBlockAttribute("ESLanguageLevel"));
						if(eSLanguageLevel == 11 || eSLanguageLevel == 0)
						{
							TriggerTimestamp(TimestampType.StructureModifiedTimestamp, DateTime.MinValue);
						}
					}
					break;
				}
				case "PhaseShift":
				{
					int intValue;
					if(value is Int32)
					{
						intValue = (int) value;
					}
					else if(value is string)
					{
						intValue = int.Parse((string) value);
					}
					else
					{
						break;
					}

					IOBEventManager eventManager = this.GetLanguageService<IOBEventManager>();
					ICoreObject[] cicEvents = eventManager != null ? eventManager.GetEvents(CoreObject, CyclicInterruptEventData.FullName) : null;
					if(cicEvents == null || cicEvents.Length != 1 || intValue < 0)
					{
						break;
					}

					ICyclicInterruptEventData cicEventData = cicEvents[0].GetAttributeSet<ICyclicInterruptEventData>();
					if(cicEventData.PhaseShift != intValue)
					{
						cicEventData.PhaseShift = intValue;
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "PhaseShift");
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "PhaseShiftUs");
						OBInfoManager.TriggerEventTimeStamp(cicEvents[0]);

						long eSLanguageLevel = Convert.ToInt64(GetExpandoBlockAttribute("ESLanguageLevel"));
						if(eSLanguageLevel == 11 || eSLanguageLevel == 0)
						{
							TriggerTimestamp(TimestampType.StructureModifiedTimestamp, DateTime.MinValue);
						}
					}
					break;
				}
				case "OB_ConstantName":
				{
					// A non-string value skips the constant manager, but the fingerprint is still
					// invalidated.
					string strValue = value as string;
					if(strValue != null)
					{
						IOBConstantManger obConstantManger = this.GetLanguageService<IOBConstantManger>();
						if(obConstantManger != null)
						{
							obConstantManger.SetConstantTagName(CoreObject, strValue);
						}
					}
					CoreObject.InvalidateFingerprint(FingerprintId.General);
					break;
				}
				case "PIP":
				{
					// The value must be a boxed uint; other types throw on the cast.
					TrySetPipValue((uint) value);
					break;
				}
				case "AllowedPIP":
				{
					// A synchronous cycle OB takes the value as its single allowed PIP and the
					// error message is not used; other OBs treat it as a plain PIP.
					if(OBInfoData.OBSyncCycleEventData.IsSynchronousCycleOB)
					{
						string errMsg;
						TrySetSynchronousPIPValue((uint)value, out errMsg);
					}
					else
					{
						TrySetPipValue((uint)value);
					}
					break;
				}
				case "StartInformation":
				{
					// The value is passed as text, so enum values arrive under their names.
					OBInfoData.SetOBInterfaceType(value.ToString());
					break;
				}
				case "DebugSwitch":
				{
					// The value must be a string naming a DebugSwitch member; Enum.Parse throws
					// otherwise.
					DebugSwitch = (DebugSwitch) Enum.Parse(typeof(DebugSwitch), (string)value);
					break;
				}
				case "ImplicitRegisterPassing":
				{
					// The change flag is computed before IsGlobal is written, so fingerprint and
					// timestamp follow only a real change.
					bool changed = (IsGlobal != (bool)value);

					IsGlobal = (bool) value;

					if(changed)
					{
						CoreObject.InvalidateFingerprint(FingerprintId.General);
						TriggerTimestamp(TimestampType.StructureModifiedTimestamp, DateTime.MinValue);
					}

					break;
				}
				case "TimeOfDayExecution":
				{
					bool triggerState = false;
					IOBEventManager eventManager = this.GetLanguageService<IOBEventManager>();
					// All three TimeOfDay date and time cases need exactly one time-of-day event
					// and otherwise do nothing.
					ICoreObject[] timeEvents = eventManager != null ? eventManager.GetEvents(CoreObject, TimeOfDayEventData.FullName) : null;
					if(timeEvents == null || timeEvents.Length != 1)
					{
						break;
					}

					ITimeOfDayEventData todData = timeEvents[0].GetAttributeSet<ITimeOfDayEventData>();
					int newExecution = (int)value;

					if(todData.Execution == newExecution)
					{
						break;
					}
					todData.Execution = newExecution;

					// A positive execution value sets State to 2 and 0 or less sets it to 0; the
					// state event fires only when State really changed.
					if(newExecution > 0)
					{
						if(todData.State != 2)
						{
							todData.State = 2;
							triggerState = true;
						}
					}
					else
					{
						if(todData.State != 0)
						{
							todData.State = 0;
							triggerState = true;
						}
					}

					FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "TimeOfDayExecution");
					if(triggerState)
					{
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "TimeOfDayState");
					}
					OBInfoManager.TriggerEventTimeStamp(timeEvents[0]);
					break;
				}
				case "TimeOfDayStartDate":
				{
					IOBEventManager eventManager = this.GetLanguageService<IOBEventManager>();
					ICoreObject[] timeEvents = (eventManager != null) ? eventManager.GetEvents(this.CoreObject, TimeOfDayEventData.FullName) : null;

					if(timeEvents == null || timeEvents.Length != 1)
					{
						break;
					}

					ITimeOfDayEventData todData = timeEvents[0].GetAttributeSet<ITimeOfDayEventData>();
					OBStarttime oldStarttime = todData.Start;
					// The value is parsed with DateTime.Parse from its text, which throws on text
					// that is not a date.
					DateTime newStarttime = DateTime.Parse(value.ToString());

					if(oldStarttime.Day == newStarttime.Day && oldStarttime.Month == newStarttime.Month && oldStarttime.Year == newStarttime.Year)
					{
						break;
					}

					// Only day, month and year are copied into the stored start time, so the time
					// of day set by TimeOfDayTimeOfDay is kept.
					oldStarttime.Day = newStarttime.Day;
					oldStarttime.Month = newStarttime.Month;
					oldStarttime.Year = newStarttime.Year;
					todData.Start = oldStarttime;

					// The weekday is derived from the new date through ToASWeekday.
					todData.Weekday = ToASWeekday(newStarttime.DayOfWeek);

					FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "TimeOfDayStartDate");
					OBInfoManager.TriggerEventTimeStamp(timeEvents[0]);
					break;
				}
				case "TimeOfDayTimeOfDay":
				{
					IOBEventManager eventManager = this.GetLanguageService<IOBEventManager>();
					ICoreObject[] timeEvents = eventManager != null ? eventManager.GetEvents(CoreObject, TimeOfDayEventData.FullName) : null;
					if(timeEvents == null || timeEvents.Length != 1)
					{
						break;
					}

					ITimeOfDayEventData todData = timeEvents[0].GetAttributeSet<ITimeOfDayEventData>();
					OBStarttime oldStarttime = todData.Start;
					DateTime newStarttime = DateTime.Parse(value.ToString());

					// Only hour and minute are compared and copied; seconds of the parsed value
					// are dropped.
					if(oldStarttime.Hour == newStarttime.Hour && oldStarttime.Minute == newStarttime.Minute)
					{
						break;
					}

					oldStarttime.Hour = newStarttime.Hour;
					oldStarttime.Minute = newStarttime.Minute;
					todData.Start = oldStarttime;

					FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "TimeOfDayTimeOfDay");
					OBInfoManager.TriggerEventTimeStamp(timeEvents[0]);
					break;
				}
				case "TimeOfDayLocalSystem":
				{
					IOBEventManager eventManager = this.GetLanguageService<IOBEventManager>();
					ICoreObject[] timeEvents = eventManager != null ? eventManager.GetEvents(CoreObject,TimeOfDayEventData.FullName) : null;
					if(timeEvents == null || timeEvents.Length != 1)
					{
						break;
					}

					ITimeOfDayEventData todData = timeEvents[0].GetAttributeSet<ITimeOfDayEventData>();
					// The value must be a boxed bool.
					if(todData.LocalTime == (bool)value)
					{
						break;
					}
					todData.LocalTime = (bool)value;
					FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "TimeOfDayLocalSystem");
					OBInfoManager.TriggerEventTimeStamp(timeEvents[0]);
					break;
				}
				case "DynamicBindingWithPassword":
				{
					// The dictionary needs a DynamicBindingAction entry plus the password entries
					// that action uses; the fingerprint is always invalidated so the block is
					// saved.
					PerformDynamicBindingWithPasswordAction((IDictionary<string, object>) value);
					FirePropertyChangedEvent("Siemens.Simatic.Lang.Model.Blocks.IExpandoInformationData", "CopyProtectionPassword");

					// Force save
					CoreObject.InvalidateFingerprint(FingerprintId.General);
					break;
				}
				case "ForceSystemProtection":
				{
					// The value must be a SecureString, which is passed on as the protection
					// password.
					EnableKnowHowProtection(ProtectionMode.SystemProtection, (SecureString) value);
					break;
				}
				case "TransformationDBNumber":
				{
					ushort ushortValue;
					if(value is UInt16)
					{
						ushortValue = (ushort) value;
					}
					else if(value is String)
					{
						ushortValue = ushort.Parse((String) value);
					}
					else
					{
						break;
					}

					// TransformationDBNumber accepts ushort or string; ushort.Parse throws on
					// values outside 0 to 65535.
					ITransformationEventData eventData = GetEventDataFromOB<ITransformationEventData>(this, null);
					if(eventData != null && eventData.TrafoDBNumber != ushortValue)
					{
						eventData.TrafoDBNumber = ushortValue;
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "TransformationDBNumber");
						OBInfoManager.TriggerEventTimeStamp(eventData.CoreObject);
					}
					break;
				}
				case "CopyProtectionAssignment":
				{
					CopyProtectionAssignment = (AssignSerialNumber)value;
					// For FromIm the current serial number is written again through the
					// CopyProtectionSerialNumber case, which updates the binding and the compile
					// state.
					if(CopyProtectionAssignment == AssignSerialNumber.FromIm)
					{
						SetValueWithoutCommand("CopyProtectionSerialNumber", CopyProtectionSerialNumber);
					}

					FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", attribute);
					FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "CopyProtectionMode");

					// Force save
					CoreObject.InvalidateFingerprint(FingerprintId.General);
					break;
				}
				case "CopyProtectionMode":
				{
					ChangeState oldState = CurrentChangeState;

					BindingMode oldBindingMode = CopyProtectionMode;
					bool dirty = false;
					// Only a switch between None and a binding mode, in either direction, marks
					// the binary as not linked; switching between two binding modes only marks a
					// linked block as needing compile artifacts.
					if(oldBindingMode == BindingMode.None)
					{
						if((BindingMode)value != BindingMode.None)
						{
							dirty = true;
							// Without either kind of dynamic binding support the assignment is
							// forced to FromIm when a binding is first switched on.
							if(!InternalFeatureSet.IsDynamicBindingWithPasswordSupported() && !InternalFeatureSet.IsDynamicBindingSupported())
							{
								SetValueWithoutCommand("CopyProtectionAssignment", AssignSerialNumber.FromIm);
							}
						}
					}
					else if((BindingMode) value == BindingMode.None && oldBindingMode != BindingMode.None)
					{
						dirty = true;
					}

					// The setter runs UpdateBinding, so AdditionalMAC is recomputed before the
					// change state is updated.
					CopyProtectionMode = (BindingMode) value;
					if(dirty)
					{
						CurrentChangeState = ChangeState.LoadableBinaryNotLinked;
					}
					else if(oldState == ChangeState.Linked)
					{
						GeneralBlockSourceData.CompileArtifacts = oldState.ToCompileNeededFor();
					}

					// Force save
					CoreObject.InvalidateFingerprint(FingerprintId.General);
					FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", attribute);
					break;
				}
				case "CopyProtectionSerialNumber":
				{
					ChangeState oldState = CurrentChangeState;
					// The serial number is stored as text through the setter, which recomputes
					// AdditionalMAC.
					CopyProtectionSerialNumber = value.ToString();

					if(oldState == ChangeState.Linked)
					{
						GeneralBlockSourceData.CompileArtifacts = oldState.ToCompileNeededFor();
					}

					// Force save
					CoreObject.InvalidateFingerprint(FingerprintId.General);
					break;
				}
				case "Retentivity":
					// Retentivity is stored only when the feature is enabled; otherwise the value
					// is dropped without a message.
					if (BlockUtil.IsRetentivityFeatureEnabled())
					{
						SetExpandoBlockAttribute(attribute, value);
					}
					break;

				default:
					// All attributes not handled here go to the base implementation.
					base.SetValueWithoutCommand(attribute, value);
					break;
			}
		}

		/// <summary>
		/// Returns null when the block or its event manager is null; otherwise the event manager
		/// looks up the data set, with fullEventName passed as given.
		/// </summary>
		internal static TEventData GetEventDataFromOB<TEventData>(IPlusCodeBlock codeBlock, string fullEventName) where TEventData : class, IAttributeSet
		{
			IOBEventManager eventManager = codeBlock?.GetLanguageService<IOBEventManager>();
			if(eventManager == null)
			{
				return null;
			}

			return eventManager.GetEventData<TEventData>(codeBlock, fullEventName);
		}

		public void SetIsochronApplicationCycle(float value)
		{
			bool changed = false;
			// A missing stored cycle counts as a change; otherwise the stored float is compared
			// exactly with the new value.
			if(GetExpandoBlockAttribute("SyncCycleObApplCycle") == null)
			{
				changed = true;
			}
			else if(value != (float)GetExpandoBlockAttribute("SyncCycleObApplCycle"))
			{
				changed = true;
			}

			ICompileCommandExtension compileCommands = DlcLocater.LoadDlc<ICompileCommandExtension>("Siemens.Automation.DomainServices.CompileService.CompileCommands");
			// inside of the service call always the dynamic CACF mode is used
			Siemens.Welrator.Lang.Blocks.DOL.OB.OBEventUtil.SetApplicationCycleAndCacf(this, value, compileCommands.CompileIsRunning, GetExpandoBlockAttribute("SyncCycleObCacf"));

			// SetApplicationCycleAndCacf has been called in every case, but events and the
			// structure timestamp follow only a real change.
			if(changed)
			{
				FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "IsochronApplicationCycle");
				TriggerTimestamp(TimestampType.StructureModifiedTimestamp, DateTime.MinValue);
			}
		}

		/// <summary>
		/// See interface <see cref="IPlusCodeBlock" />.
		/// </summary>
		public long CalculateWorkMemoryLength()
		{
			// Returns -1 without a loadable binary; the reducing factor is not applied.
			return CalculateWorkMemoryLengthInternal(GetBlockHeaderSize());
		}

		/// <summary>
		/// See interface <see cref="IPlusCodeBlock" />.
		/// </summary>
		public long CalculateLoadMemoryLength()
		{
			long identESLength;
			// The IdentES length is calculated but not stored here, unlike
			// RefreshLoadMemoryLength.
			return CalculateLoadMemoryLengthInternal(out identESLength);
		}

		protected override int GetBlockNameOffset()
		{
			// Returns -1 when the block has no binary.
			PlusLoadableBinary compiledBinary = (PlusLoadableBinary) LoadableBinary;
			return (compiledBinary == null) ? -1 : compiledBinary.GetBlockNameOffset();
		}

		protected override void SetBlockNameOffset(int blockNameOffset)
		{
			PlusLoadableBinary compiledBinary = (PlusLoadableBinary) LoadableBinary;
			// Without a binary only negative offsets are accepted without error, and they are then
			// ignored.
			if(compiledBinary != null)
			{
				compiledBinary.SetBlockNameOffset(blockNameOffset);
			}
			else if(blockNameOffset >= 0)
			{
				throw new BlockLogicException(string.Format("Setting value {0} at attribute BlockNameOffset requires a valid loadable binary - means compiled block", blockNameOffset));
			}
		}

		protected override void UpdateNumberDependentData(int newNumber)
		{
			// Only organisation blocks keep a constant tag address, written as the number in
			// invariant culture.
			if(Blocktype == BlockClass.OrgBlock)
			{
				// ob constant name autonumbering update
				IOBConstantManger obc = this.GetLanguageService<IOBConstantManger>();
				obc?.SetConstantTagAddress(CoreObject, Number.ToString(CultureInfo.InvariantCulture));
			}
		}

		protected override bool ValidateOnCompile(IFeedbackContext feedback, bool plusCodeBlockReduced)
		{
			// With a reduced block only the base result is returned, as the existing comment
			// explains.
			bool result = base.ValidateOnCompile(feedback, plusCodeBlockReduced);
			if(plusCodeBlockReduced)
			{
				//RecoveryValidation in CompileService aborts compile in this situation anyway
				return result;
			}

			// The copy protection check runs when the base validation succeeded or when feedback
			// is given, so errors can still be reported after a base failure.
			if(result | feedback != null)
			{
				result &= BlockAttributeValidationSupport.ValidateCopyProtectionAssignment(this, feedback, null) == null;
			}

			// Each OB property adapter validates in turn and a failure only clears result, so all
			// failures are reported in one pass.
			if(Blocktype == BlockClass.OrgBlock)
			{
				IOBEventManager eventManager = this.GetLanguageService<IOBEventManager>();
				ICoreObjectCollection? events = eventManager?.GetEvents(CoreObject);
				if(events != null && events.Count >= 1)
				{
					//current state of the properties is (in comparison to UI) the most reliable one (the core attributes of the events them selves
					//can be bypassed by using the expando information property container attribute).
					this.InitializePropertyAdapterDictionaryIfRequired();

					IMessageCell? failureDescription;
					// These four adapters apply to every OB with events; the checks below depend
					// on the type of the first event.
					IPropertyAdapter propAdapter = this.PropertyAdapterDictionary["Priority"];
					if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
					{
						result = false;
					}

					propAdapter = this.PropertyAdapterDictionary["Threshold"];
					if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
					{
						result = false;
					}

					propAdapter = this.PropertyAdapterDictionary["MaxBufferedEvents"];
					if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
					{
						result = false;
					}
					propAdapter = this.PropertyAdapterDictionary["ReportEvents"];
					if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
					{
						result = false;
					}

					// Only the cyclic interrupt adapters are checked for null before use.
					if(events[0].IsTypeOf(typeof(CyclicInterruptEventData)))
					{
						propAdapter = this.PropertyAdapterDictionary["CyclicTime"];
						if(propAdapter != null && !((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}
						propAdapter = this.PropertyAdapterDictionary["PhaseShift"];
						if(propAdapter != null && !((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}
					}
					else if(events[0].IsTypeOf(typeof(TimeOfDayEventData)))
					{
						propAdapter = this.PropertyAdapterDictionary["TimeOfDayExecution"];
						if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}

						propAdapter = this.PropertyAdapterDictionary["TimeOfDayStartDate"];
						if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}

						propAdapter = this.PropertyAdapterDictionary["TimeOfDayTimeOfDay"];
						if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}

						propAdapter = this.PropertyAdapterDictionary["TimeOfDayLocalSystem"];
						if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}
					}
					else if(events[0].IsExactTypeOf(SynchronousCycleEventData.TypeId))
					{
						// Synchronous cycle events are matched by exact type, while the other two
						// branches also match derived types.
						propAdapter = this.PropertyAdapterDictionary["IsochronApplicationCycle"];
						if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}

						propAdapter = this.PropertyAdapterDictionary["IsochronDelayTime"];
						if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}

						propAdapter = this.PropertyAdapterDictionary["IsochronAutomaticMinimum"];
						if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}

						propAdapter = this.PropertyAdapterDictionary["IsochronDistributedIO"];
						if(!((IPropertyAdapterExtend)propAdapter).ValidateOnCompile(feedback, out failureDescription))
						{
							result = false;
						}
					}
				}
			}
			return result;
		}

		protected override void ExportAdditionalData(XmlWriter xw, ExportFlags flags)
		{
			// The attributes are written before base.ExportAdditionalData and any child element,
			// as XmlWriter requires attributes to come first.
			if(GetExpandoBlockAttribute("TargetFamily") != null && !string.IsNullOrEmpty(GetExpandoBlockAttribute("TargetFamily").ToString()))
			{
				xw.WriteAttributeString("TargetFamily", GetExpandoBlockAttribute("TargetFamily").ToString());
			}
			if(GetExpandoBlockAttribute("BlockLanguageLevel") != null)
			{
				// BlockLanguageLevel equal to Int64.MaxValue is not exported, and ES levels of 0
				// are skipped too.
				if(GetExpandoBlockAttribute("BlockLanguageLevel").ToString() != Int64.MaxValue.ToString())
				{
					xw.WriteAttributeString("BlockLanguageLevel", GetExpandoBlockAttribute("BlockLanguageLevel").ToString());
				}
			}
			if(GetExpandoBlockAttribute("ESFunctionalityLevel") != null)
			{
				if(GetExpandoBlockAttribute("ESFunctionalityLevel").ToString() != "0")
				{
					xw.WriteAttributeString("ESFunctionalityLevel", GetExpandoBlockAttribute("ESFunctionalityLevel").ToString());
				}
			}
			if(GetExpandoBlockAttribute("ESLanguageLevel") != null)
			{
				if(GetExpandoBlockAttribute("ESLanguageLevel").ToString() != "0")
				{
					xw.WriteAttributeString("ESLanguageLevel", GetExpandoBlockAttribute("ESLanguageLevel").ToString());
				}
			}
			if(GetExpandoBlockAttribute("ExternalSignature") != null && !string.IsNullOrEmpty(GetExpandoBlockAttribute("ExternalSignature").ToString()))
			{
				xw.WriteAttributeString("ExternalSignature", GetExpandoBlockAttribute("ExternalSignature").ToString());
			}

			// The base data and the library user type follow the attributes and come before the
			// MAC elements.
			base.ExportAdditionalData(xw, flags);

			ExportLibraryUserType(xw, flags);

			// Both MACs are written as BinHex text; ImportAdditionalData reads them back with
			// ReadContentAsBinHex.
			if((GetExpandoBlockAttribute("AdditionalMAC") as CoreBlob) is CoreBlob mac)
			{
				xw.WriteStartElement("AdditionalMAC");
				byte[] buf = mac.ReadToArray();
				xw.WriteBinHex(buf, 0, buf.Length);
				xw.WriteEndElement();
			}

			if((GetExpandoBlockAttribute("ExternalAdditionalMAC") as CoreBlob) is CoreBlob externalMac)
			{
				xw.WriteStartElement("ExternalAdditionalMAC");
				byte[] buf = externalMac.ReadToArray();
				xw.WriteBinHex(buf, 0, buf.Length);
				xw.WriteEndElement();
			}

			// SyncCycleObCacf is written with the cycle, so it must be set whenever
			// SyncCycleObApplCycle is set.
			if(Subtype == "OB.SynchronousCycle" && GetExpandoBlockAttribute("SyncCycleObApplCycle") != null)
			{
				xw.WriteStartElement("SynchronousCycleObData");
				xw.WriteAttributeString("IsochronApplicationCycle", GetExpandoBlockAttribute("SyncCycleObApplCycle").ToString());
				xw.WriteAttributeString("IsochronCACF", GetExpandoBlockAttribute("SyncCycleObCacf").ToString());
				xw.WriteEndElement();
			}

			// Without the OB export/import service no events, constant tag or PIP data are
			// written.
			IOBExportImport obExportImport = this.GetLanguageService<IOBExportImport>();
			if(obExportImport != null)
			{
				//the following export functions very likely return  nothing for none OB code blocks.
				obExportImport.ExportEvents(xw, this, flags);
				obExportImport.ExportConstantTag(xw, this, flags);
				obExportImport.ExportPip(xw, this, flags);
				obExportImport.ExportAllowedPip(xw, this, flags);
			}
		}

		protected override void ExportHeader(XmlWriter xw, ExportFlags flags)
		{
			// The base header attributes come first; then the symbolic access, error handling and
			// ToFB_IDB flags follow as bool text.
			base.ExportHeader(xw, flags);
			xw.WriteAttributeString("OnlySymbolicAccess", OnlySymbolicAccess.ToString());
			xw.WriteAttributeString("BlockLocalErrorHandling", GetBlockAttribute(BlockAttribute.BlockLocalErrorHandling).ToString());
			xw.WriteAttributeString("ToFB_IDB", GetBlockAttribute(BlockAttribute.ToFB_IDB).ToString());
			// IsCurrentInterfaceViewTextual is written only when it is set and its text is not 0.
			if(GetExpandoBlockAttribute("IsCurrentInterfaceViewTextual") != null)
			{
				if(GetExpandoBlockAttribute("IsCurrentInterfaceViewTextual").ToString() != "0")
				{
					xw.WriteAttributeString("IsCurrentInterfaceViewTextual", GetExpandoBlockAttribute("IsCurrentInterfaceViewTextual").ToString());
				}
			}
		}
		protected override void ExportLibraryHeader(XmlWriter xw, ExportFlags flags)
		{
			base.ExportLibraryHeader(xw, flags);
			// The attribute name is the enum member name and the value is lowercase true or false.
			xw.WriteAttributeString(BlockAttribute.BlockLocalErrorHandling.ToString(), GetBlockAttribute(BlockAttribute.BlockLocalErrorHandling).ToString().ToLowerInvariant());
		}

		protected override void ExportLoadableBinary(XmlWriter xw, ExportFlags flags)
		{
			// Only a linked block exports its binary; other states write nothing here.
			if(CurrentChangeState == ChangeState.Linked)
			{
				((IInternalDataExchange)LoadableBinary).ExportXML(xw, flags);
			}
		}


		protected override void ExportLibaryHeaderTimestamps(XmlWriter xw, ExportFlags flags)
		{
			// All three timestamps are written in UTC.
			if(xw == null)
			{
				throw new ArgumentNullException("xw");
			}

			// write timestamps
			xw.WriteAttributeString("InterfaceModified", System.Xml.XmlConvert.ToString(TimestampData.InterfaceModified, XmlDateTimeSerializationMode.Utc));
			xw.WriteAttributeString("StructureModified", System.Xml.XmlConvert.ToString(TimestampData.StructureModified, XmlDateTimeSerializationMode.Utc));
			xw.WriteAttributeString("CodeModified", System.Xml.XmlConvert.ToString(TimestampData.CodeModified, XmlDateTimeSerializationMode.Utc));
		}

		#endregion Export

		#region Import

		protected override void ImportAdditionalData(XmlReader reader, ImportFlags flags)
		{
			if(reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			// Only an AdditionalData element is handled; its attributes are read first, then its
			// children in the loop below.
			if(reader.Name == "AdditionalData")
			{
				if(reader["TargetFamily"] != null)
				{
					string TargetFamily = reader["TargetFamily"];
					SetExpandoBlockAttribute("TargetFamily", TargetFamily);
				}
				long BlockLanguageLevel;
				if(reader["BlockLanguageLevel"] != null && Int64.TryParse(reader["BlockLanguageLevel"], out BlockLanguageLevel))
				{
					SetExpandoBlockAttribute("BlockLanguageLevel", BlockLanguageLevel);
				}
				long ESFunctionalityLevel;
				if(reader["ESFunctionalityLevel"] != null && Int64.TryParse(reader["ESFunctionalityLevel"], out ESFunctionalityLevel))
				{
					SetExpandoBlockAttribute("ESFunctionalityLevel", 15L);// we shouldn't  write the old value from XML, cause it's wrong
				}
				long ESLanguageLevel;
				if(reader["ESLanguageLevel"] != null && Int64.TryParse(reader["ESLanguageLevel"], out ESLanguageLevel))
				{
					SetExpandoBlockAttribute("ESLanguageLevel", 15L);// we shouldn't  write the old value from XML, cause it's wrong
				}
				if(reader["ExternalSignature"] != null)
				{
					string ExternalSignature = reader["ExternalSignature"];
					SetExpandoBlockAttribute("ExternalSignature", ExternalSignature);
				}
				base.ImportAdditionalData(reader, flags);

				LibraryTypeHelper.ImportLibraryTypeInformation(reader, this.CoreObject);

				// An empty or already closed element has no children to read, so the method stops
				// here.
				if(reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)
				{
					return;
				}

				IOBExportImport obExportImport = this.GetLanguageService<IOBExportImport>();
				// Renumbering imports skip OB events and event data attributes but still import
				// constant tag, PIP and AllowedPIP.
				bool renumberingImport = (flags & ImportFlags.Library) == ImportFlags.Library;

				// The loop reads nodes until the AdditionalData end element; each child is handled
				// by name, and some handlers advance the reader themselves.
				do
				{
					if(reader.Name == "AdditionalData")
					{
						if(reader.NodeType == XmlNodeType.EndElement)
						{
							return;
						}
					}
					else
					{
						if(reader.Name == "AdditionalObject")
						{
							ImportAdditionalObjectInformation(reader);
						}

						if(reader.Name == "SystemKnowHowProtectionData")
						{
							ImportSystemKnowhowProtectionInformationForAdditionalBlock(reader);
						}
						if(reader.Name == "IdentContainer")
						{
							ImportIdentInformationForAdditionalBlock(reader);
						}

						// Every PLC data export/import DLC sees every child node and decides
						// itself whether to import it.
						GetPlcDataExportImportDlc()
							.ForEach(t => t.ImportAdditionalDataFor(CoreObject, reader));

						if(reader.Name == "IsUserLibraryElement")
						{
							LibraryTypeHelper.ImportLibraryTypeInformation(reader, this.CoreObject);
						}

						// The MAC elements are read as BinHex and stored as CoreBlob attributes.
						if(reader.Name == "AdditionalMAC")
						{
							var mac = reader.ReadContentAsBinHex();
							SetExpandoBlockAttribute("AdditionalMAC", new CoreBlob(mac.ToArray()));
						}

						if(reader.Name == "ExternalAdditionalMAC")
						{
							var mac = reader.ReadContentAsBinHex();
							SetExpandoBlockAttribute("ExternalAdditionalMAC", new CoreBlob(mac.ToArray()));
						}
						else if(reader.Name == "SynchronousCycleObData")
						{
							// Unparsable cycle or CACF values are skipped, leaving the stored
							// attribute as it was.
							float isochronApplicationCycle;
							if(reader.MoveToAttribute("IsochronApplicationCycle") && float.TryParse(reader.Value, out isochronApplicationCycle))
							{
								SetExpandoBlockAttribute("SyncCycleObApplCycle", isochronApplicationCycle);
							}
							int isochronCACF;
							if(reader.MoveToAttribute("IsochronCACF") && Int32.TryParse(reader.Value, out isochronCACF))
							{
								SetExpandoBlockAttribute("SyncCycleObCacf", isochronCACF);
							}
						}
						else if(obExportImport != null)
						{
							//import functions used here for OB blocks
							if(reader.Name == "OB_ConstantName")
							{
								// OB children are handed to the OB export/import service; any
								// element name not listed is passed to ImportEvents as an event
								// name.
								obExportImport.ImportConstantTag(reader, this, flags);
							}
							else if(reader.Name == "PIP")
							{
								obExportImport.ImportPip(reader, this, flags);
							}
							else if(reader.Name == "AllowedPIP")
							{
								obExportImport.ImportAllowedPip(reader, this, flags);
							}
							else if(!renumberingImport)
							{
								if(reader.Name == "OrganizationBlockEventDataAttributes")
								{
									obExportImport.ImportOrganizationBlockEventDataAttributes(reader, this, flags, this.FeedbackContext);
								}
								else
								{
									obExportImport.ImportEvents(reader, this, reader.Name, flags, this.FeedbackContext);
								}
							}
						}
					}
				} while(reader.Read());
			}
		}

		protected void ImportSystemKnowhowProtectionInformationForAdditionalBlock(XmlReader reader)
		{
			// Only the four recognised version strings set ProtectionVersionId; any other string
			// leaves it unchanged.
			if(reader["ExpandoAttributeVersionId"] != null)
			{
				if(reader.GetAttribute("ExpandoAttributeVersionId") == "V1")
				{
					SetExpandoBlockAttribute("ProtectionVersionId", (int)EncryptionModes.EncryptionV1);
				}
				if(reader.GetAttribute("ExpandoAttributeVersionId") == "V2")
				{
					SetExpandoBlockAttribute("ProtectionVersionId", (int)EncryptionModes.EncryptionV2);
				}
				if(reader.GetAttribute("ExpandoAttributeVersionId") == "Unknown")
				{
					SetExpandoBlockAttribute("ProtectionVersionId", EncryptionModes.Unknown);
				}
				if(reader.GetAttribute("ExpandoAttributeVersionId") == "Invalid")
				{
					SetExpandoBlockAttribute("ProtectionVersionId", EncryptionModes.Invalid);
				}
			}
			// Salt, IV and model version are copied as text without checks.
			if(reader["ExpandoAttributeSalt"] != null)
			{
				SetExpandoBlockAttribute("ProtectionSalt", reader.GetAttribute("ExpandoAttributeSalt"));
			}
			if(reader["ExpandoAttributeIv"] != null)
			{
				SetExpandoBlockAttribute("ProtectionIV", reader["ExpandoAttributeIv"]);
			}

			if(reader["KHP_BLOCK_MODEL_VERSION"] != null)
			{
				SetExpandoBlockAttribute("KHP_BLOCK_MODEL_VERSION", reader["KHP_BLOCK_MODEL_VERSION"]);
			}

			// Read moves the reader on so that the loop in ImportAdditionalData continues after
			// this element.
			reader.Read();
		}


		protected void ImportIdentInformationForAdditionalBlock(XmlReader reader)
		{
			IList<OperandUpdateInfo> updatedInfo;
			// ReadOuterXml consumes the whole element; the ident import must report no operand
			// updates, otherwise BlockLogicException is thrown.
			IdentManager.XmlExportImport.GetIdentsForXmlOnline(reader.ReadOuterXml(), out updatedInfo);
			if(updatedInfo.Count != 0)
			{
				throw new BlockLogicException("In this case the updated idents information should be null!");
			}
		}


		protected void ImportAdditionalObjectInformation(XmlReader reader)
		{
			// The subtree reader is closed after loading, which leaves the outer reader on the
			// element's end.
			XmlReader xmlReader = reader.ReadSubtree();
			XElement xeFile = XElement.Load(xmlReader);
			xmlReader.Close();

			// Single throws unless exactly one AdditionalObjectInformation child exists.
			XElement additonalInfoElement = xeFile.Elements("AdditionalObjectInformation").Single();

			LibraryTypeConnectedAdditionalBlockName = additonalInfoElement.Attribute("AdditionalObjectName").Value;
			LibraryTypeConnectedAdditionalBlockClienId = additonalInfoElement.Attribute("AdditionalObjectConnectedClientId").Value;

			// Moves the outer reader past the element's end.
			reader.Read();
		}

		public string LibraryTypeConnectedAdditionalBlockName
		{
			get { return m_LibraryTypeConnectedCodedBlockName; }
			set { m_LibraryTypeConnectedCodedBlockName = value; }
		}

		public string LibraryTypeConnectedAdditionalBlockClienId
		{
			get { return m_LibraryTypeConnectedAdditionalBlockClientId; }
			set { m_LibraryTypeConnectedAdditionalBlockClientId = value; }
		}

		protected override void ImportHeader(XmlReader reader, ImportFlags flags)
		{
			// The base header is read first; the attributes below are then read from the same
			// element.
			base.ImportHeader(reader, flags);

			bool boolValue;
			// A missing OnlySymbolicAccess attribute sets false, while an unparsable one throws.
			if(reader.MoveToAttribute("OnlySymbolicAccess"))
			{
				if(Boolean.TryParse(reader.Value, out boolValue))
				{
					((IPlusCodeBlock) this).OnlySymbolicAccess = boolValue;
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute OnlySymbolicAccess");
				}
			}
			else
			{
				((IPlusCodeBlock) this).OnlySymbolicAccess = false;
			}
			// The ToFB_IDB and error handling flags keep their values when absent and throw when
			// unparsable; IsCurrentInterfaceViewTextual is silently skipped when unparsable.
			if(reader.MoveToAttribute(BlockAttribute.BlockLocalErrorHandling.AsString()))
			{
				if(Boolean.TryParse(reader.Value, out boolValue))
				{
					SetBlockAttribute(BlockAttribute.BlockLocalErrorHandling, boolValue);
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.BlockLocalErrorHandling);
				}
			}
			if(reader.MoveToAttribute(BlockAttribute.ToFB_IDB.AsString()))
			{
				if(Boolean.TryParse(reader.Value, out boolValue))
				{
					SetBlockAttribute(BlockAttribute.ToFB_IDB, boolValue);
				}
				else
				{
					throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.ToFB_IDB);
				}
			}
			if(reader.MoveToAttribute("IsCurrentInterfaceViewTextual") && Boolean.TryParse(reader.Value, out boolValue))
			{
				SetExpandoBlockAttribute("IsCurrentInterfaceViewTextual", boolValue);
			}
		}

		protected override void ImportLoadableBinary(XmlReader reader, ImportFlags flags)
		{
			// Creates a binary if needed; only one that is valid after the import marks the block
			// as linked and takes CodeModified as its compile time.
			IBaseLoadableBinary binary = GetOrCreateLoadableBinary();
			(binary as IInternalDataExchange)?.ImportXML(reader, flags);
			if(binary.IsValid)
			{
				CurrentChangeState = ChangeState.Linked;
				CompileTime = TimeStamps.CodeModified;
			}
		}
		#endregion Import
		#endregion

		#region IMemoryInformation Members

		/// <summary>
		/// See base class.
		/// </summary>
		public override long GetWorkMemoryLength()
		{
			// Returns -1 when the object state is unsupported, on a classic PLC, or when the block
			// is not linked.
			long workMemoryLength = -1;
			if(!ObjectState.IsSupported)
			{
				return workMemoryLength;
			}

			if(PLC.IsClassicPLC)
			{
				return workMemoryLength;
			}

			// Guards against re-entry from an IMemoryValues service; the message names
			// GetLoadMemoryLength for both methods.
			if(m_ClientMemoryValues != null)
			{
				throw new BlockLogicException("Reeantrance error: Don't call GetLoadMemoryLength in your IMemoryValues implementation");
			}

			if(CurrentChangeState == ChangeState.Linked)
			{
				// loads the existing binary into m_PlusLoadableBinary
				_ = LoadableBinary;
				// Uses the stored value of the binary, or a calculated one if no binary is loaded.
				workMemoryLength = m_PlusLoadableBinary != null ? m_PlusLoadableBinary.WorkMemoryRequired : CalculateWorkMemoryLengthInternal(GetBlockHeaderSize());
				if(workMemoryLength == 0)
				{
					if(IecplUtilities.IsInsideLibaryEnvironment(CoreObject))
					{
						return -1;
					}
					//try recalculation
					workMemoryLength = CalculateWorkMemoryLengthInternal(GetBlockHeaderSize());
				}

				// The optional service receives the figure, may return an adjusted one, and the
				// marker is cleared afterwards.
				m_ClientMemoryValues = this.GetLanguageService<IMemoryValues>();
				if(m_ClientMemoryValues != null)
				{
					workMemoryLength = m_ClientMemoryValues.GetWorkMemory(this, workMemoryLength);
					m_ClientMemoryValues = null;
				}
			}

			return workMemoryLength;
		}

		/// <summary>
		/// See base class.
		/// </summary>
		public override long GetLoadMemoryLength()
		{
			// Returns -1 when the object state is unsupported or when the block is not linked.
			long loadMemoryLength = -1;
			if(!ObjectState.IsSupported)
			{
				return loadMemoryLength;
			}

			if(m_ClientMemoryValues != null)
			{
				throw new BlockLogicException("Reeantrance error: Don't call GetLoadMemoryLength in your IMemoryValues implementation");
			}

			if(CurrentChangeState == ChangeState.Linked)
			{
				// The cached binary is replaced by whatever LoadableBinary returns, which can be
				// null.
				m_PlusLoadableBinary = (PlusLoadableBinary)LoadableBinary;
				if(m_PlusLoadableBinary != null)
				{
					loadMemoryLength = m_PlusLoadableBinary.LoadMemoryRequired;
				}

				if(loadMemoryLength == 0)
				{
					// A stored 0 returns -1 in library scope or in the build-system environment;
					// elsewhere the value is calculated again.
					if(BlockWorkingContext.Scope == "Library" || ControllerTarget.Context.EnvironmentType == EnvironmentType.TargetEnvironmentBuildSystemState)
					{
						return -1;
					}
					long identESLength;
					loadMemoryLength = CalculateLoadMemoryLengthInternal(out identESLength);
				}

				m_ClientMemoryValues = this.GetLanguageService<IMemoryValues>();
				if(m_ClientMemoryValues != null)
				{
					loadMemoryLength = m_ClientMemoryValues.GetLoadMemory(this, loadMemoryLength);
					m_ClientMemoryValues = null;
				}
			}

			return loadMemoryLength;
		}

		protected override void PostActivateKhpSpecific(ChangeState originalCompileStatus)
		{
			// Load memory is recalculated after know-how protection is switched on and again after
			// it is switched off.
			RefreshLoadMemoryLength();
		}

		protected override void PostDeactivateKhpSpecific(ChangeState originalCompileStatus)
		{
			RefreshLoadMemoryLength();
		}

		protected override void ResetLoadableBinary()
		{
			// The next LoadableBinary access loads the binary again.
			m_PlusLoadableBinary = null;
		}
		#endregion

		#region Internal Methods


		private int GetBlockHeaderSize()
		{
			// Returns 0 without a controller target or without plus download attributes, so no
			// header is added to the work memory.
			if(ControllerTarget != null)
			{
				IMDDPlusServiceDownload downloadAttributes = PLC.MDD.DownloadAttributes as IMDDPlusServiceDownload;
				if(downloadAttributes != null)
				{
					return downloadAttributes.BlockHeaderSize;
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns the currently required work memory (of the loadable binary, if available).
		/// </summary>
		private long CalculateWorkMemoryLengthInternal(int blockHeaderSize)
		{
			// Returns -1 without a loadable binary.
			long workMemoryLength = -1;

			IPlusLoadableBinary loadableBinary = (IPlusLoadableBinary)LoadableBinary;
			if(loadableBinary != null)
			{
				workMemoryLength = loadableBinary.WorkMemoryLength;
				// The header size is added only when positive; example: binary length 1000 and
				// header 64 give 1064.
				if(blockHeaderSize > 0)
				{
					workMemoryLength += blockHeaderSize;
				}
			}

			return workMemoryLength;
		}


		private float GetWorkMemoryReducingFactor()
		{
			// Defaults to 1 when the classifier has no WorkMemoryReducingFactor for this block.
			float workMemoryFactor = 1;
			var classifier = this.GetCommonService<IClassifier>(BlockWorkingContext);
			if(classifier.HasDomainProperty(this, "WorkMemoryReducingFactor") != ClassifierResult.Done)
			{
				return workMemoryFactor;
			}
			workMemoryFactor = (float)classifier.GetDomainPropertyValue(this, "WorkMemoryReducingFactor");

			return workMemoryFactor;
		}


		private long AdaptWorkMemoryLength(long workMemoryLength, int blockHeaderSize)
		{
			// A factor of exactly 1 returns the length unchanged.
			float workMemoryFactor = GetWorkMemoryReducingFactor();
			if(workMemoryFactor.Equals(1))
			{
				return workMemoryLength;
			}

			// Only the part without the header is divided. Example: length 1100, header 100 and
			// factor 2 give 1000 / 2 = 500, plus 100 = 600; Convert.ToInt64 rounds the float to
			// the nearest integer.
			workMemoryLength -= blockHeaderSize;
			workMemoryLength = System.Convert.ToInt64((workMemoryLength / workMemoryFactor));
			workMemoryLength += blockHeaderSize;

			return workMemoryLength;
		}


		/// <summary>
		/// Refreshes the stored work memory length of this code block because the header size has potentially changed.
		/// </summary>
		public override void RefreshWorkMemoryLength()
		{
			// Only a cached binary is updated; if none is loaded, nothing is stored.
			if(m_PlusLoadableBinary != null)
			{
				int headerSize = GetBlockHeaderSize();
				long workMemoryLength = CalculateWorkMemoryLengthInternal(headerSize);
				m_PlusLoadableBinary.WorkMemoryRequired = AdaptWorkMemoryLength(workMemoryLength, headerSize);
			}
		}

		/// <summary>
		/// Returns the currently required load memory (of the loadable binary, if available).
		/// </summary>
		private long CalculateLoadMemoryLengthInternal(out long identESLength)
		{
			// Sums the binary's load length, the UTF-16 name size, a fixed 179 bytes, the
			// compressed debug info, the compressed compiler settings, the IFR part sizes and the
			// interface description, then adds LoadMemoryCorrectionValue; returns -1 without a
			// binary.
			identESLength = 0;

			IPlusLoadableBinary loadableBinary = (IPlusLoadableBinary)LoadableBinary;
			if(loadableBinary != null)
			{
				IFRManager ifrManager = IFRManager.Create(BlockWorkingContext);
				Encoding encoding = Encoding.UTF8;
				long loadMemoryLength = loadableBinary.LoadMemoryLength;

				if(!string.IsNullOrEmpty(Name))
				{
					// The name is counted in UTF-16, two bytes per character here; example: OB1
					// adds 6.
					loadMemoryLength += Encoding.Unicode.GetByteCount(Name);
				}

				// block date and key words
				loadMemoryLength += 179;

				// account for debug info
				if(DebugBlockInformation != null)
				{
					string debugInfo = GetDebugInfoIFR();
					if(!String.IsNullOrEmpty(debugInfo))
					{
						// The debug info is UTF-8 encoded and compressed, and only the compressed
						// size is counted.
						byte[] debugDictBytesCompressed = ifrManager.CompressByteArray(DictTypes.DTB_UUCFLDATA, encoding.GetBytes(debugInfo));
						loadMemoryLength += debugDictBytesCompressed.Length;
					}
				}

				var compilerSettings = CodeBlockData.CompilerSettings;
				if(compilerSettings != null)
				{
					// The settings blob is read as text into a buffer of the stream's length and
					// then compressed; only the compressed size is counted.
					var stream = compilerSettings.GetStream(BlobMode.AsText);
					byte[] plusCompilerSettingUncompressed = new byte[stream.Length];
					stream.Read(plusCompilerSettingUncompressed, 0, (int)stream.Length);
					byte[] plusCompilerSettingBytesCompressed = ifrManager.CompressByteArray(DictTypes.DTB_COMPILERSETTINGS, plusCompilerSettingUncompressed);
					loadMemoryLength += plusCompilerSettingBytesCompressed.Length;
				}

				// The transform handling is passed to the body description IFR only.
				MultiBinaryDefaultHandling transformHandling = new MultiBinaryDefaultHandling(this);

				// account for FLBlock
				using(Value ifrForBodyDescription = ifrManager.GetIfrForBodyDescription(this, ScalarValueType.Byte, transformHandling))
				{
					loadMemoryLength += OmsPlusBlockUtilities2.SparseArrayGetSize(ifrForBodyDescription);
				}
				//can return null if no ifr is relevant for compile
				using(Value ifrForBlockTitle = ifrManager.GetIfrForBlockTitle(this, ScalarValueType.Byte))
				{
					loadMemoryLength += OmsPlusBlockUtilities2.SparseArrayGetSize(ifrForBlockTitle);
				}
				//can return null if no ifr is relevant for compile
				using(Value ifrForBlockComment = ifrManager.GetIfrForBlockComment(this, ScalarValueType.Byte))
				{
					loadMemoryLength += OmsPlusBlockUtilities2.SparseArrayGetSize(ifrForBlockComment);
				}

				//can return null if no ifr is relevant for compile
				using(Value ifrForXrefInfo = ifrManager.GetIfrForXrefInfo(this, ScalarValueType.Byte))
				{
					loadMemoryLength += OmsPlusBlockUtilities2.SparseArrayGetSize(ifrForXrefInfo);
				}

				//can return null if no ifr is relevant for compile
				byte[] identESData = OmsPlusBlockUtilities2.GetIdentES(this, CoreObject);
				if(identESData != null)
				{
					identESLength = ifrManager.CompressByteArray(DictTypes.DTB_IDENTEXT, identESData).Length;
					loadMemoryLength += identESLength;
				}

				//can return null if no ifr is relevant for compile
				using(Value ifrForIntRefInfo = ifrManager.GetIfrForIntRefData(this, ScalarValueType.Byte))
				{
					loadMemoryLength += OmsPlusBlockUtilities2.SparseArrayGetSize(ifrForIntRefInfo);
				}

				//can return null if no ifr is relevant for compile
				using(Value ifrForNetworkComments = ifrManager.GetIfrForNetworkComments(this, ScalarValueType.Byte))
				{
					loadMemoryLength += OmsPlusBlockUtilities2.SparseArrayGetSize(ifrForNetworkComments);
				}

				//can return null if no ifr is relevant for compile
				using(Value ifrForNetworkTitles = ifrManager.GetIfrForNetworkTitles(this, ScalarValueType.Byte))
				{
					loadMemoryLength += OmsPlusBlockUtilities2.SparseArrayGetSize(ifrForNetworkTitles);
				}

				// The interface description is counted by its array length without a sparse-array
				// size.
				loadMemoryLength += ifrManager.GetIFRForInterfaceDescription(this).Length;

				//can return null if no ifr is relevant for compile
				using(Value ifrForLineComments = ifrManager.GetIfrForLineComments(this, ScalarValueType.Byte))
				{
					loadMemoryLength += OmsPlusBlockUtilities2.SparseArrayGetSize(ifrForLineComments);
				}

				// The correction value is added last, so it applies to every calculated load
				// length.
				return loadMemoryLength + LoadMemoryCorrectionValue;
			}
			return -1;
		}

		#endregion Internal Methods

		#region Private Methods
		private static int ToASWeekday(DayOfWeek dayOfWeek)
		{       //.NET Day of Week => AS day of week
			// The weekday is shifted by one: Sunday (0) becomes 1 and Saturday (6) becomes 7.
			return (int)(dayOfWeek + 1);
		}

		private void PerformDynamicBindingWithPasswordAction(IDictionary<string, object> dynamicBindingActionParameters)
		{
			// Add binds with the block MAC; Change decrypts the stored MAC with the old password
			// and binds it again with the new one; any other action removes the binding and sets
			// the mode to None.
			var dynamicBindingAction = (DynamicBindingAction) dynamicBindingActionParameters["DynamicBindingAction"];
			if(dynamicBindingAction == DynamicBindingAction.AddDynamicPasswordBinding)
			{
				var mac = ManageCopyProtectionBase.GetMAC(this);
				SetDynamicBindingWithPassword(dynamicBindingActionParameters, mac);
			}
			else if(dynamicBindingAction == DynamicBindingAction.ChangeDynamicPasswordBinding)
			{
				// The old key is rebuilt from the key info stored on the block, so the salt and IV
				// attributes must still be present at this point.
				var oldPassword = (SecurePassword) dynamicBindingActionParameters["OldPassword"];
				IKeyInfo oldKeyInfo = CopyProtectionInfo.CreateFromBlock(this);
				BlockProtectionService blockProtectionService = new BlockProtectionService(this);
				IProtectionKey oldKey = blockProtectionService.ProtectionService.RegenerateKey(oldKeyInfo, oldPassword.Password);
				var encryptedMac = (CoreBlob) GetExpandoBlockAttribute("CopyProtectionMAC");
				var mac = blockProtectionService.ProtectionService.DecryptCoreBlob(oldKey, encryptedMac).ReadToArray();
				// The old attributes are removed only after the MAC has been decrypted, because
				// decryption needs them.
				RemoveDynamicBindingWithPassword();
				SetDynamicBindingWithPassword(dynamicBindingActionParameters, mac);
			}
			else
			{
				RemoveDynamicBindingWithPassword();
				// Setting the mode through SetValueWithoutCommand marks the binary as not linked
				// when a binding was active.
				SetValueWithoutCommand("CopyProtectionMode", BindingMode.None);
			}
		}

		private void SetDynamicBindingWithPassword(IDictionary<string, object> dynamicBindingActionParameters, byte[] mac)
		{
			// Flush runs before the new attributes are written, as in
			// RemoveDynamicBindingWithPassword.
			Flush();
			BlockProtectionService blockProtectionService = new BlockProtectionService(this);
			// The key is derived from the new password with the fixed encryption mode, IV and salt
			// of CopyProtectionHelper.
			IKeyInfo keyInfo = new CopyProtectionInfo(CopyProtectionHelper.CopyProtectionEncryptionMode, CopyProtectionHelper.IV, CopyProtectionHelper.Salt);
			var newPassword = (SecurePassword)dynamicBindingActionParameters["NewPassword"];
			IProtectionKey key = blockProtectionService.ProtectionService.RegenerateKey(keyInfo, newPassword.Password);

			// Salt, IV and password hash are stored as Base64 text.
			SetExpandoBlockAttribute("CopyProtectionSalt", Convert.ToBase64String(key.Salt));
			SetExpandoBlockAttribute("CopyProtectionIV", Convert.ToBase64String(key.IvValue));
			SetExpandoBlockAttribute("CopyProtectionPassword", Convert.ToBase64String(key.PasswordHash.ToArray()));

			// The password reference is optional and stored only when not empty.
			var passwordReference = dynamicBindingActionParameters.TryGetValue("PasswordReference") as string;
			if(!string.IsNullOrEmpty(passwordReference))
			{
				SetExpandoBlockAttribute("CopyProtectionPasswordRef", passwordReference);
			}

			var buf = new CoreBlob(mac);
			// Only the encrypted MAC is stored; the plain MAC is not kept.
			var encryptedMac = blockProtectionService.ProtectionService.EncryptCoreBlob(key, buf);
			SetExpandoBlockAttribute("CopyProtectionMAC", encryptedMac);
		}

		public void RemoveDynamicBindingWithPassword()
		{
			// Removes all five copy protection password attributes.
			Flush();
			RemoveExpandoBlockAttribute("CopyProtectionMAC");
			RemoveExpandoBlockAttribute("CopyProtectionPasswordRef");
			RemoveExpandoBlockAttribute("CopyProtectionPassword");
			RemoveExpandoBlockAttribute("CopyProtectionIV");
			RemoveExpandoBlockAttribute("CopyProtectionSalt");
		}
		#endregion Private Methods

		#region IServiceProvider Members

		object IServiceProvider.GetService(Type serviceType)
		{
			// The block itself serves as IBrowsableExtender.
			if(serviceType == typeof(IBrowsableExtender))
			{
				return this;
			}

			if(serviceType == typeof(ICommonObjectIdSupport) || serviceType == typeof(IStrongCommonObjectIdSupport))
			{
				// Object id support is delegated to the core object's service provider.
				return ((IServiceProvider) CoreObject).GetService(serviceType);
			}

			if(serviceType == typeof(IUncheckedIecplObjectProtection))
			{
				return new ProtectionState(this);
			}

			if(serviceType == typeof(IEngineeringObjectIdentifier))
			{
				return new SoftwareBlockObjectIdentifier(this);
			}

			if(serviceType == typeof(IDocumentProvider))
			{
				return new Siemens.Welrator.Lang.Blocks.Documents.DOL.CodeBlockDocumentProvider(CoreObject);
			}

			// All other service types fall through to the base lookup.
			return Base_GetService(serviceType);
		}

		#endregion IServiceProvider Members

		#region IPropertyContainerExtender members

		event EventHandler IPropertyContainerExtender.ObjectChanged
		{
			add
			{
				if(value != null)
				{
					// A handler already in the invocation list is not added again, so each handler
					// is called at most once per change; null handlers are ignored.
					if(ExtenderObjectChangedHandler == null || Array.IndexOf(ExtenderObjectChangedHandler.GetInvocationList(), value) < 0)
					{
						ExtenderObjectChangedHandler += value;
					}
				}
			}
			remove
			{
				if(value != null)
				{
					// Removing a handler that is not registered has no effect.
					ExtenderObjectChangedHandler -= value;
				}
			}
		}

		IList<String> IPropertyContainerExtender.Properties
		{
			// The property names come directly from the IECPL property container.
			get { return IecplPropertyContainer.Properties; }
		}

		IPropertyAdapter IPropertyContainerExtender.this[String name]
		{
			get
			{
				// The adapter dictionary is created lazily before any adapter is looked up.
				InitializePropertyAdapterDictionaryIfRequired();
				return IecplPropertyContainer[name];
			}
		}

		#endregion IPropertyContainerExtender members

		#region IPropertyContainerForwarder members

		event EventHandler IPropertyContainerForwarder.ObjectChanged
		{
			add
			{
				if(value != null) 
				{
					if(ForwarderObjectChangedHandler == null || Array.IndexOf(ForwarderObjectChangedHandler.GetInvocationList(), value) < 0)
					{
						ForwarderObjectChangedHandler += value;
					}
				}
			}
			remove
			{
				if(value != null)
				{
					ForwarderObjectChangedHandler -= value;
				}
			}
		}

		IList<String> IPropertyContainerForwarder.Properties
		{
			// The forwarder passes property names and adapters on to the extender members.
			get { return (this as IPropertyContainerExtender).Properties; }
		}

		IPropertyAdapter IPropertyContainerForwarder.this[String name]
		{
			get { return (this as IPropertyContainerExtender)[name]; }
		}

		#endregion IPropertyContainerForwarder members

		#region PropertyAdapter

		protected override void InitializePropertyAdapterDictionaryIfRequired()
		{
			// The dictionary is built once, on first use.
			if(PropertyAdapterDictionary == null)
			{
				PropertyAdapterDictionary = new PropertyAdapterDictionaryPlusCodeBlock(this);
			}
		}

		#endregion

		#region FireWriteNotification / FireUpdateBLNotification

		protected override void FireWriteNotification(IAttributeChange attributeChange)
		{
			if(attributeChange == null)
			{
				throw new ArgumentNullException("attributeChange");
			}

			// Cases that break call the overload with optionalTimestampType; cases that return use
			// only the base notification.
			TimestampType optionalTimestampType = TimestampType.None;

			switch(attributeChange.AttributeName)
			{
				case "OMSpTypeModified":
					// OMSpTypeModified marks the code as modified only when know-how protection is
					// not active.
					if(!BlockLogicExtension.IsKnowHowProtectionActive(this, false))
					{
						CurrentChangeState = ChangeState.CodeModified;
					}
					break;

				case "CompilerSettings":
					// False is passed here and true in FireUpdateBLNotification; this case then
					// uses only the base notification.
					BlockInterface.NotifyImplicitRegisterPassingFlagChanged(false);
					base.FireWriteNotification(attributeChange);
					return;

				case "Name":
					// Renaming an OB resets its constant tag name to the default name for the new
					// block name.
					if(Blocktype == BlockClass.OrgBlock)
					{
						IOBConstantManger obc = this.GetLanguageService<IOBConstantManger>();
						if(obc != null)
						{
							// ob constant tag name autonumber update
							obc.SetConstantTagName(CoreObject, obc.GetDefaultObConstantName(CoreObject));
							FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "OB_ConstantName");
						}
					}
					base.FireWriteNotification(attributeChange);
					return;

				case "Number":
					if(Blocktype == BlockClass.OrgBlock)
					{
						IOBConstantManger obc = this.GetLanguageService<IOBConstantManger>();
						if(obc != null)
						{
							// ob constant tag address autonumber update
							obc.SetConstantTagAddress(CoreObject, Number.ToString());
						}
					}
					base.FireWriteNotification(attributeChange);
					return;

				case "CopyProtectionMode":
				case "CopyProtectionAssignment":
				case "CopyProtectionSerialNumber":
					// Copy protection changes trigger a structure timestamp.
					optionalTimestampType = TimestampType.StructureModifiedTimestamp;
					break;

				case "OnlySymbolicAccess":
					// The existing comment gives the reason; OnlySymbolicAccess changes trigger
					// both the code and the structure timestamp.
					if(OnlySymbolicAccess)
					{
						// KH blocks with ISA=FALSE can't be loaded according to a constraint in the MDD GCT
						IsGlobal = false;
					}
					BlockInterface.NotifySymbolicAccessChanged();
					optionalTimestampType = TimestampType.CodeTimestamp | TimestampType.StructureModifiedTimestamp;
					break;

				default:
					base.FireWriteNotification(attributeChange);
					return;
			}

			// The extra timestamp type goes with the change to the two-argument overload.
			FireWriteNotification(attributeChange, optionalTimestampType);
		}

		protected override void FireUpdateBLNotification(IAttributeChange attributeChange)
		{
			if(attributeChange == null)
			{
				throw new ArgumentNullException("attributeChange");
			}

			// Runs the extra step for the attribute, then always calls the base notification.
			switch(attributeChange.AttributeName)
			{
				case "CompilerSettings":
					BlockInterface.NotifyImplicitRegisterPassingFlagChanged(true);
					break;
				case "BelongsToUnit":
					// Moving into or out of a unit refreshes the icon state of the FB and its
					// instance DBs, passing true for insideUndo.
					UpdateExtraIconForPairFbIdb(true);
					break;
				case "Name":
					if(Blocktype == BlockClass.OrgBlock)
					{
						FirePropertyChangedEvent("PlcLanguages.BlockLogic.PlusCodeBlock", "OB_ConstantName");
					}
					break;
			}
			base.FireUpdateBLNotification(attributeChange);
		}
		#endregion FireWriteNotification / FireUpdateBLNotification

		#region Browsable
		public override IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			// Only the compile units relation returns content; any other relation name yields an
			// empty collection.
			if(relationName == "PlcLanguages.BlockLogic.CompileUnits")
			{
				// return an emtpy set in case of KH because the client must not get access to the compile units and statements.
				if(IsKnowHowProtected)
				{
					return new BrowsableCollection(collectionBehavior);
				}

				// Know-how protected blocks have already returned an empty set, so compile units
				// are only listed for unprotected blocks.
				BrowsableCollection compileUnits = ((Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit.CompileUnitCollection)CompileUnits).GetBrowsableCompileUnits(collectionBehavior);

				// a plus code block in text view contains no compile units
				if(Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.STL)
				{
					// The query searches for sources of this block that are GRAPH_ADDINFOS compile
					// units.
					string queryExpressionText = "USING Siemens.Simatic.Lang.Model.Blocks SELECT unit.OBJECTS FROM OBJECTS(" + CoreObject.GetObjectType().FullName + ")" +
												 "->Sources<CompileUnitData> unit" +
												 " WHERE unit.ICompileUnitData.ProgrammingLanguage = Enum(ProgrammingLanguage.GRAPH_ADDINFOS)";
					IQueryExpression strangeCompileUnitQueryExpression = CoreObject.Context.CreateQuery(queryExpressionText);
					strangeCompileUnitQueryExpression.StartObjects = new ICoreObject[] {CoreObject};
					using(var results = CoreObject.Context.GetCoreObjectCollection(strangeCompileUnitQueryExpression, CollectionFlag.CorrectResultsOnly))
					{
						// Only exactly one match replaces the list, leaving that single compile
						// unit.
						if(results.Count == 1)
						{
							compileUnits = new BrowsableCollection(collectionBehavior);
							ICompileUnit compileUnit = CompileUnits[results[0]];
							compileUnits.Add((Siemens.Automation.Basics.Browsing.IBrowsable)compileUnit);
						}
					}
				}
				return compileUnits;
			}

			return new BrowsableCollection(collectionBehavior);
		}

		#endregion Browsable

		#region Overrides CoreObjectLogic methods

		protected override void OnCreate(object customInitializer)
		{
			// The base creation runs first, so OB data and the block type are available here.
			base.OnCreate(customInitializer);
			IPlusOBDataInternal plusOBData = OBInfoData;
			if(plusOBData != null)
			{
				// An undefined OB interface kind is set to None.
				if(plusOBData.OBInterfaceKind == OBInterfaceKind.Undefined)
				{
					plusOBData.SetOBInterfaceType("None");
				}
			}
			// Retentivity is set only for FBs and only when the feature is enabled.
			if(Blocktype == BlockClass.FunctionBlock && BlockUtil.IsRetentivityFeatureEnabled())
			{
				SetFBRetentivity();
			}
			// Every created block gets the PLUSBLOCK load type.
			LoadObject.LoadType = "PLUSBLOCK";
		}

		private void SetFBRetentivity()
		{
			IGenericAttributeSet attribSet = CoreObject.GetIECPLExpandoData();
			var globalReatentivityValue = attribSet.GetAttribute("Retentivity", (string) null);

			// Global retentivity is applied only when the block has none and openness mode is not
			// active.
			if(globalReatentivityValue == null && !OpnsStaticHelper.IsOpennessModeActive(BlockWorkingContext))
			{
				SetRetentivityFromGlobalSettings(attribSet);
			}
		}

		public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
		{
			// During a transformation the initializer is skipped.
			if(Siemens.Welrator.PlcLanguages.PLInternal.GlobalContext.CurrentContext == Siemens.Welrator.PlcLanguages.PLInternal.OperationContext.Transformation)
			{
				return;
			}

			// The initializer is applied before the autonumber and number checks for openness
			// import.
			this.InitializeObjectFromInitializer(obj, initParams);
			Block.CheckAutonumberAndNumberForOpennessImport(obj, initParams);
		}

		public override void OnMoving(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject moveObject, ICopyContext copyContext)
		{
			// Only a move of this block's own core object with a copy context is handled.
			if(this.CoreObject != moveObject || copyContext == null)
			{
				return;
			}

			// Ids left from an earlier move are cleared before the new list is built.
			m_EventObjectIDs = null;

			// Events are collected only for a cut without an operation scope, and not inside a
			// library.
			if(copyContext.Action == Siemens.Automation.ObjectFrame.Meta.Action.Cut && copyContext.OperationScope == Scope.None)
			{
				if(IecplUtilities.IsInsideLibaryEnvironment(moveObject))
				{
					return;
				}

				IOBEventManager eventManager = this.GetLanguageService<IOBEventManager>();
				if(eventManager != null)
				{
					//linked event objects are all "normal" event objects, which are moved as children and the CIC events (hidden in the PlusCodeBlock
					//acting as owner) are only moved when an underlying event occurs, which is not allowed to be cut without copying/moving
					//the "parent" (e.g. Cycle)
					foreach(ICoreObject eventObject in eventManager.GetEvents(this.CoreObject))
					{
						if(!eventObject.GetParent().IsCodeBlockData())//CIC events are children of the owner!
						{
							// The list is created only when the first event needs re-linking, so
							// OnMove can test it for null.
							if(m_EventObjectIDs == null)
							{
								m_EventObjectIDs = new List<ObjectId>();
							}
							m_EventObjectIDs.Add(eventObject.Id);
						}
					}
				}
			}
		}

		public override void OnMove(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject moveObject, ICopyContext copyContext)
		{
			// Uses the same guard as OnMoving, so the ids are only used for the object that
			// recorded them.
			if(this.CoreObject != moveObject || copyContext == null)
			{
				return;
			}

			// Each recorded event is looked up by id and linked again as a handled event, and the
			// list is cleared afterwards.
			if(m_EventObjectIDs != null)
			{
				foreach(ObjectId eventId in m_EventObjectIDs)
				{
					ICoreObject event_ = CoreObject.Context.LookupInstance(eventId);
					CoreObject.AddLink(ControllerEventHandlerData.HandledEvent, event_);
				}
				m_EventObjectIDs = null;
			}

			// The icon refresh after the move passes false for insideUndo.
			UpdateExtraIconForPairFbIdb(false);
		}

		private void UpdateExtraIconForPairFbIdb(bool insideUndo)
		{
			// Only function blocks are refreshed, and each of their instance DBs checks its
			// support state as well.
			if(Blocktype == BlockClass.FunctionBlock)
			{
				CheckSupportState(insideUndo);  // this sets the icon state
				// for iDBs: inform visuelements that this block has been moved to/from a unit
				foreach(var dataBlock in InstanceDBs)
				{
					((IIECPLObject)dataBlock).ObjectState.CheckSupportState(insideUndo);
				}
			}
		}

		#endregion Overrides CoreObjectLogic methods
	}
}
