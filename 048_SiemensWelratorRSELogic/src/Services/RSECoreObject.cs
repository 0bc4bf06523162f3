/*
 * Wraps one ICoreObject, held in m_CpuCoreObject, behind the IRSECoreObject, IBrowsable and
 * IServiceProvider interfaces, so that callers read attributes, follow links, look up or create
 * blocks and hook block events through one object. Most members fetch an attribute set from the
 * wrapped object and fall back to a fixed default when it is absent. Every lookup result is
 * wrapped in a new RSECoreObject. The OB list, the SFC list and the change observer are cached per
 * wrapper instance, so a wrapper returned by GetParent, GetLinkedObject or a block search starts
 * with empty caches. Timestamp methods load a facade through the working context's DlcManager and
 * write a last-modified time onto this CPU or onto its redundant partner; the nested RseBlockClass
 * converts between block-class enums and subtype strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.AlarmServices.Helper;
using Siemens.Welrator.AlarmServices.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Rse;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Model;
using Siemens.Welrator.Rse.Model.IPI.File.Private;
using Siemens.Welrator.RSE.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.RSE.Logic.Services;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using DeviceItemType = Siemens.Welrator.RSE.Logic.Services.DeviceItemType;

namespace Siemens.Welrator.Rse.Logic.Services
{
	internal class RSECoreObject : IRSECoreObject, IBrowsable, IServiceProvider
	{
		/// <summary>
		/// Name of the DateTime attribute that SetSysDiagAlarmLastModifiedTime, GetTimeStamp and
		/// SetTimeStamp share. The setters add it on first use when the config object reports
		/// AttributeNotFound.
		/// </summary>
		private const string SysDiagAlarmLastModifiedTimeAttribute = "SysDiagAlarmLastModifiedTime";

		/// <summary>
		/// Name passed to IDlcManager.Load by every path in this class that needs an
		/// IHwcnBasicsFacade.
		/// </summary>
		private const string HwcnBasicsFacadeName = "Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade";

		/// <summary>
		/// The wrapped object that nearly every member reads. Only the constructor sets it. Some
		/// members null-check it, but most dereference it directly, so a wrapper built around null
		/// only supports the members that guard.
		/// </summary>
		private ICoreObject m_CpuCoreObject;

		/// <summary>
		/// Starts as an empty list rather than null. GetIecplSFCList treats an empty list as "not
		/// loaded yet", so it reloads until it gets a non-empty result.
		/// </summary>
		private IList<int> m_IecplSFCList = new List<int>();

		/// <summary>
		/// Null until GetIecplOBNumbers first runs. From then on it is never empty, because
		/// defaults replace an empty parse.
		/// </summary>
		private IList<int> m_IecplOBNumbers;

		/// <summary>
		/// Loaded lazily by SetAllDevicesToDirty and reused by later calls on the same wrapper.
		/// </summary>
		private IHwcnChangeObserver m_HwcnChangeObserver;

		public bool IsLink => false;

		public bool IsDeleted => m_CpuCoreObject.IsDeleted;

		public bool SupportsMultiRelationQuery
		{
			get
			{
				// Uses the wrapped object itself, or its IBrowsable service, and reports false
				// when neither is available.
				IBrowsable browsable = GetIBrowsable();
				if (browsable != null)
				{
					return browsable.SupportsMultiRelationQuery;
				}
				return false;
			}
		}

		public bool IsModified => m_CpuCoreObject.IsModified;

		public bool IsDeleting => m_CpuCoreObject.IsDeleting;

		public object Id => m_CpuCoreObject.Id;

		public string ConfigObjectTypeVersion
		{
			get
			{
				// Reads the version from the IConfigBaseData set. The literal below is returned
				// both when the wrapper holds no object and when the set is missing.
				IConfigBaseData configBaseData = null;
				if (m_CpuCoreObject != null)
				{
					configBaseData = m_CpuCoreObject.GetAttributeSet(typeof(IConfigBaseData)) as IConfigBaseData;
				}
				if (configBaseData != null)
				{
					return configBaseData.ConfigObjectTypeVersion;
				}
				return "11.00.00.00";
			}
		}

		public string FwVersion
		{
			get
			{
				// Same pattern as ConfigObjectTypeVersion: the version comes from IDeviceItemData,
				// with a fixed literal when that set is unavailable.
				IDeviceItemData deviceItemData = null;
				if (m_CpuCoreObject != null)
				{
					deviceItemData = m_CpuCoreObject.GetAttributeSet(typeof(IDeviceItemData)) as IDeviceItemData;
				}
				if (deviceItemData != null)
				{
					return deviceItemData.FwVersion;
				}
				return "V1.0";
			}
		}

		public string ICoreAttributesName
		{
			get
			{
				string result = null;
				// Returns null both for a null wrapped object, through the null-conditional call,
				// and for a missing ICoreAttributes set.
				if (((ICoreAttributes)m_CpuCoreObject?.GetAttributeSet(typeof(ICoreAttributes))) is ICoreAttributes coreAttributes)
				{
					result = coreAttributes.Name;
				}
				return result;
			}
		}

		public int BlockNumber
		{
			get
			{
				// Falls back to 49 when there is no IGeneralBlockSourceData.
				// GeneralBlockSourceDataNumber reads the same set but falls back to -1, so the two
				// properties differ only for objects without that set.
				int result = 49;
				if ((IGeneralBlockSourceData)m_CpuCoreObject?.GetAttributeSet(typeof(IGeneralBlockSourceData)) is IGeneralBlockSourceData generalBlockSourceData)
				{
					result = generalBlockSourceData.Number;
				}
				return result;
			}
		}

		public bool Is1200G2erCPU
		{
			get
			{
				bool result = false;
				// Exact, case-sensitive comparison of Subtype against a single subtype string.
				if (Subtype == "S71200G2.CPU")
				{
					result = true;
				}
				return result;
			}
		}

		public bool Is1500erCPU
		{
			get
			{
				bool result = false;
				// True for exactly three subtype strings. Is1500erCPUOrPCStationManager adds a
				// fourth, and IsInnovationPLC extends the list to six.
				switch (Subtype)
				{
				case "S71500.CPU":
				case "PC.CPU.WinAC1500":
				case "ET200SP.CPU":
					result = true;
					break;
				}
				return result;
			}
		}

		public bool Is1500erCPUOrPCStationManager
		{
			get
			{
				bool result = false;
				switch (Subtype)
				{
				case "S71500.CPU":
				case "ET200SP.CPU":
				case "PC.CPU.WinAC1500":
				case "PC.StationManager":
					result = true;
					break;
				}
				return result;
			}
		}

		public bool IsInnovationPLC
		{
			get
			{
				bool result = false;
				switch (Subtype)
				{
				case "S71500.CPU":
				case "ET200SP.CPU":
				case "PC.CPU.WinAC1500":
				case "S71200.CPU":
				case "S71200G2.CPU":
				case "PC.StationManager":
					result = true;
					break;
				}
				return result;
			}
		}

		public bool IsReferenceProject
		{
			get
			{
				// A read-only context counts as a reference project. A null object or a null
				// context gives false.
				if (m_CpuCoreObject?.Context != null && m_CpuCoreObject.Context.IsReadOnly)
				{
					return true;
				}
				return false;
			}
		}

		public string MakeResponsibility
		{
			get
			{
				// Reads ResponsibleClient generically through the meta model: it resolves the
				// IMakeData attribute set info by full name, then asks for a generic attribute
				// set. Returns "" when any step yields nothing. If a non-string value is stored,
				// the final as-cast yields null rather than "".
				string result = "";
				string attributeSetName = typeof(IMakeData).FullName;
				string attributeName = "ResponsibleClient";
				object attributeValue = null;
				if (m_CpuCoreObject?.Context != null && m_CpuCoreObject.Context.Meta != null)
				{
					IAttributeSetInfo attributeSet = m_CpuCoreObject.Context.Meta.GetAttributeSet(attributeSetName);
					if (attributeSet != null)
					{
						if (m_CpuCoreObject.GetAttributeSet(attributeSet, (GenericInterfaceMode)1, (GenericAccessMode)1) is IGenericAttributeSet genericAttributeSet)
						{
							attributeValue = genericAttributeSet.GetAttribute(attributeName);
						}
					}
				}
				if (attributeValue == null)
				{
					return result;
				}
				return attributeValue as string;
			}
		}

		/// <summary>
		/// Follows the weak link to the linked RseCpuSettingsData object and returns its
		/// ICoreAttributes name. No step is null-checked, so a missing link or attribute set
		/// throws.
		/// </summary>
		public object GetRseSettingsName => ((ICoreAttributes)m_CpuCoreObject.GetLinkedObject(RseCpuSettingsData.InRelations.ControllerTargetDataToRseCpuSettingsData, GetLinkedObjectsFlags.WeakReferences).GetAttributeSet(typeof(ICoreAttributes))).Name;

		public int GeneralBlockSourceDataNumber
		{
			get
			{
				if (m_CpuCoreObject.GetAttributeSet(typeof(IGeneralBlockSourceData)) is IGeneralBlockSourceData generalBlockSourceData)
				{
					return generalBlockSourceData.Number;
				}
				return -1;
			}
			set
			{
				// Assigns only when the stored number differs, so setting an equal value performs
				// no write. Without the attribute set, the setter does nothing.
				if (m_CpuCoreObject.GetAttributeSet(typeof(IGeneralBlockSourceData)) is IGeneralBlockSourceData generalBlockSourceData && generalBlockSourceData.Number != value)
				{
					generalBlockSourceData.Number = value;
				}
			}
		}

		public ObjectId ObjectId => m_CpuCoreObject.Id;

		public string Subtype
		{
			get
			{
				string result = null;
				// The string that the Is…CPU properties and the IsDataBlock/IsCodeBlock fallback
				// switch on. The getter returns null without ICoreAttributes, and in that case the
				// setter silently does nothing.
				if (((ICoreAttributes)m_CpuCoreObject.GetAttributeSet(typeof(ICoreAttributes))) is ICoreAttributes coreAttributes)
				{
					result = coreAttributes.Subtype;
				}
				return result;
			}
			set
			{
				if (m_CpuCoreObject.GetAttributeSet(typeof(ICoreAttributes)) is ICoreAttributes coreAttributes)
				{
					coreAttributes.Subtype = value;
				}
			}
		}

		public IBusinessLogicConnector IBusinessLogicConnector => m_CpuCoreObject as IBusinessLogicConnector;

		public ICoreObjectEvents ICoreObjectEvents => m_CpuCoreObject as ICoreObjectEvents;

		public bool IsAlarmDataPriorityOverriddenFromV14Upgrade
		{
			get
			{
				bool result = false;
				// Any priority other than -1 counts as overridden. A missing IAlarmData set, or a
				// null object, gives false.
				if ((IAlarmData)m_CpuCoreObject?.GetAttributeSet(typeof(IAlarmData)) is IAlarmData alarmData)
				{
					result = alarmData.Priority != -1;
				}
				return result;
			}
		}

		/// <summary>
		/// Exposes the raw wrapped object. Methods such as AddAggregatedElementsLink cast another
		/// wrapper's TheObject back to ICoreObject.
		/// </summary>
		public object TheObject => m_CpuCoreObject;

		public RSECoreObject(ICoreObject cpuCoreObject)
		{
			// Stores the object as given, with no null check. Members that guard m_CpuCoreObject
			// tolerate null; the rest throw on first use.
			m_CpuCoreObject = cpuCoreObject;
		}

		public void Delete()
		{
			m_CpuCoreObject.Delete();
		}

		public IRSECoreObject GetParent()
		{
			// Each call allocates a new wrapper, so caches held by this instance do not carry over
			// to the parent.
			return new RSECoreObject(m_CpuCoreObject.GetParent());
		}

		public IIECPLObject GetIecplObject()
		{
			return IecplUtilities.GetIECPLObject(m_CpuCoreObject);
		}

		public IIECPLObject GetIecplBlObject(IRSEIecplFacade rseIecplFacade)
		{
			// Unlike GetBusinessLogicBlock, this variant validates the facade, and it returns null
			// when the facade's block is not an IIECPLObject.
			if (rseIecplFacade == null)
			{
				throw new ArgumentNullException("rseIecplFacade");
			}
			return rseIecplFacade.GetBusinessLogicBlock(m_CpuCoreObject) as IIECPLObject;
		}

		public bool IsControllerSupportByRSE()
		{
			// Accepts only objects whose type derives from ConfigControllerTargetData.
			// ControllerSupportbyRSE accepts a wider set.
			if (m_CpuCoreObject != null && m_CpuCoreObject.GetObjectType().IsTypeOf(ConfigControllerTargetData.FullName))
			{
				return true;
			}
			return false;
		}

		public ITextList GetTextList254(ITextListService textListService)
		{
			ITextList result = null;
			if (result == null && textListService != null)
			{
				// Text list number 254 is requested with the third argument false. Without a
				// service the result is null.
				result = textListService.GetTextList(m_CpuCoreObject, 254, false);
			}
			return result;
		}

		public bool IsTargetOnlineStateOnline(IOnlineService onlineService)
		{
			// Only the Online state returns true; every other TargetOnlineState returns false. A
			// null service throws.
			if (onlineService.GetOnlineState(m_CpuCoreObject) == TargetOnlineState.Online)
			{
				return true;
			}
			return false;
		}

		public bool IsTypeOf(string sType)
		{
			return m_CpuCoreObject.IsTypeOf(sType);
		}

		public bool IsTypeOf(Type type)
		{
			return m_CpuCoreObject.IsTypeOf(type);
		}

		public IRSECoreObject GetRseCpuSettingsDataCpuCoreObject()
		{
			// Takes element [0] of the links, so the caller must ensure at least one linked object
			// exists, or the index throws.
			return new RSECoreObject(m_CpuCoreObject.GetLinkedObjects(RseCpuSettingsData.RseCpuSettingsDataToControlTargetData)[0]);
		}

		public IRSECoreObject[] FindBlockByAddress(IBlockService blockService, RseBlockClassType rseBlockClassType, int number)
		{
			// Converts the RSE enum to BlockClass first. Enum values that RseBlockClass does not
			// map become BlockClass.Unknown.
			BlockClass blockClass = RseBlockClass.GetBlockClass(rseBlockClassType);
			IRSECoreObject[] rSEBlocks = null;
			ICoreObject[] foundBlocks;
			if (blockService != null)
			{
				foundBlocks = ((IBlockLookupLegacy)blockService).FindBlockByAddress(m_CpuCoreObject, blockClass, number);
				// The array overload of GetRSEBlocks returns null, not an empty array, when
				// nothing is found. Callers therefore get null both for "no service" and for "no
				// match".
				rSEBlocks = GetRSEBlocks(foundBlocks);
			}
			else
			{
				foundBlocks = null;
			}
			return rSEBlocks;
		}

		private IRSECoreObject[] GetRSEBlocks(IList foundBlocks)
		{
			// This IList overload returns an empty array on null or empty input. The ICoreObject[]
			// overload below returns null in the same case, so which one runs decides what callers
			// must check for.
			IRSECoreObject[] result = Array.Empty<IRSECoreObject>();
			if (foundBlocks != null && foundBlocks.Count > 0)
			{
				int index = 0;
				result = new IRSECoreObject[foundBlocks.Count];
				foreach (object foundBlock in foundBlocks)
				{
					// Each element must be an ICoreObject; the cast throws otherwise.
					IRSECoreObject iRSECoreObject = new RSECoreObject((ICoreObject)foundBlock);
					result[index] = iRSECoreObject;
					index++;
				}
			}
			return result;
		}

		private IRSECoreObject[] GetRSEBlocks(ICoreObject[] foundBlocks)
		{
			// Returns null for null or empty input. It fills a new array one wrapper per element,
			// in input order.
			IRSECoreObject[] result = null;
			if (foundBlocks != null && foundBlocks.Length != 0)
			{
				int index = 0;
				result = new IRSECoreObject[foundBlocks.Length];
				foreach (ICoreObject foundBlock in foundBlocks)
				{
					IRSECoreObject iRSECoreObject = new RSECoreObject(foundBlock);
					result[index] = iRSECoreObject;
					index++;
				}
			}
			return result;
		}

		internal bool IsDataBlock()
		{
			// Prefers the block type reported by the IECPL object. Without one it maps Subtype
			// through RseBlockClass, where only four subtype strings are recognised and everything
			// else becomes Unknown, and so not a data block.
			IIECPLObject iecplObject = GetIecplObject();
			if (iecplObject == null)
			{
				return IsDataBlock(RseBlockClass.GetBlockClass(Subtype));
			}
			return IsDataBlock(iecplObject.Blocktype);
		}

		internal bool IsCodeBlock()
		{
			// Same fallback as IsDataBlock. Because the subtype mapping never yields SFC, SFB or
			// CodeBlock, only OB, FC and FB can be detected as code blocks on that path.
			IIECPLObject iecplObject = GetIecplObject();
			if (iecplObject == null)
			{
				return IsCodeBlock(RseBlockClass.GetBlockClass(Subtype));
			}
			return IsCodeBlock(iecplObject.Blocktype);
		}

		private static bool IsDataBlock(BlockClass blockType)
		{
			// Only DB and InstanceDataBlock count as data. The code classes are listed explicitly
			// but fall through to the same false result as the default.
			switch (blockType)
			{
			case BlockClass.OB:
			case BlockClass.FC:
			case BlockClass.FB:
			case BlockClass.SFC:
			case BlockClass.SFB:
				return false;
			case BlockClass.DB:
			case BlockClass.InstanceDataBlock:
				return true;
			default:
				return false;
			}
		}

		private static bool IsCodeBlock(BlockClass blockType)
		{
			// Six classes count as code, CodeBlock included. Data classes and Unknown fall to the
			// default false.
			switch (blockType)
			{
			case BlockClass.OB:
				return true;
			case BlockClass.FC:
				return true;
			case BlockClass.FB:
				return true;
			case BlockClass.SFC:
				return true;
			case BlockClass.SFB:
				return true;
			case BlockClass.CodeBlock:
				return true;
			default:
				return false;
			}
		}

		public IWorkingContext GetWorkingContext()
		{
			IWorkingContext result = null;
			if (m_CpuCoreObject.Context != null)
			{
				// Casts the context to IDlc to reach its WorkingContext. Returns null when the
				// object has no context.
				result = ((IDlc)m_CpuCoreObject.Context).WorkingContext;
			}
			return result;
		}

		public IBrowsable GetCoreService()
		{
			return (IBrowsable)m_CpuCoreObject.GetCoreService(typeof(IBrowsable));
		}

		public bool IsClean(IHwcnChangeObserver hwcnChangeObserver)
		{
			return hwcnChangeObserver.IsClean(m_CpuCoreObject);
		}

		public int GetNextFreeDBBlockNumber(IBlockService blockService, int tmpNewNumber)
		{
			// Passes tmpNewNumber through to the factory with the DB class fixed. The shown code
			// does not adjust the number further.
			return ((IBlockFactoryLegacy)blockService).GetNextFreeBlockNumber((ICoreObject)TheObject, BlockClass.DB, tmpNewNumber);
		}

		public IList GetUndefBlocksByLanguage(IBlockService blockService, ProgrammingLanguage language)
		{
			// Queries with BlockClass.Unknown instead of a concrete class, filtering only by
			// language, and returns the service's list unwrapped.
			return ((IBlockLookupLegacy)blockService).GetBlocksByTypeAndLanguage(m_CpuCoreObject, BlockClass.Unknown, language);
		}

		public IRSECoreObject[] GetBlocksByTypeAndLanguage(IBlockService blockService, RseBlockClassType rseBlockClassType, ProgrammingLanguage language)
		{
			// The IList result goes to the GetRSEBlocks overload that returns an empty array,
			// never null, when nothing matches.
			IList foundBlocks = ((IBlockLookupLegacy)blockService).GetBlocksByTypeAndLanguage(m_CpuCoreObject, RseBlockClass.GetBlockClass(rseBlockClassType), language);
			return GetRSEBlocks(foundBlocks);
		}

		public List<IRSECoreObject> GetListBlocksByTypeAndLanguage(IBlockService blockService, ProgrammingLanguage programmingLanguage)
		{
			// Same query as GetUndefBlocksByLanguage, but each hit is wrapped into a List that is
			// never null.
			IList foundBlocks = ((IBlockLookupLegacy)blockService).GetBlocksByTypeAndLanguage(m_CpuCoreObject, BlockClass.Unknown, programmingLanguage);
			return GetListRSEBlocks(foundBlocks);
		}

		public IBlock GetBusinessLogicBlock(IRSEIecplFacade rseIecplFacade)
		{
			// Direct cast of the facade's result, so a non-IBlock result throws
			// InvalidCastException, and a null facade throws.
			return (IBlock)rseIecplFacade.GetBusinessLogicBlock(m_CpuCoreObject);
		}

		bool IRSECoreObject.IsTimeModified(DateTime timeStampOfLastGeneration)
		{
			bool result = false;
			// Strictly later than the generation time counts as modified; an equal timestamp does
			// not. The ICoreAttributes set is assumed present.
			if (m_CpuCoreObject != null && ((ICoreAttributes)m_CpuCoreObject.GetAttributeSet(typeof(ICoreAttributes))).ModifiedTime > timeStampOfLastGeneration)
			{
				result = true;
			}
			return result;
		}

		public IRseCpuSettingsData CreateAttributeSet(out ICoreObject rseCpuSettingsObject)
		{
			IRseCpuSettingsData result;
			if (m_CpuCoreObject != null)
			{
				// Creates a new RseCpuSettingsData object under this object in the same context
				// and returns its IRseCpuSettingsData set. The created object is handed back
				// through the out parameter.
				rseCpuSettingsObject = RseCpuSettingsData.CreateInstance(m_CpuCoreObject.Context, m_CpuCoreObject);
				result = rseCpuSettingsObject.GetAttributeSet(typeof(IRseCpuSettingsData)) as IRseCpuSettingsData;
			}
			else
			{
				// Both outputs are null when there is no wrapped object, so callers must check the
				// out parameter too.
				rseCpuSettingsObject = null;
				result = null;
			}
			return result;
		}

		public IRSECoreObject GetLinkedObject(RelationId relationId)
		{
			IRSECoreObject result = null;
			if (m_CpuCoreObject != null)
			{
				// Unlike the string overload below, this overload tolerates a null wrapped object
				// and returns null.
				ICoreObject linkedObject = m_CpuCoreObject.GetLinkedObject(relationId);
				if (linkedObject != null)
				{
					result = new RSECoreObject(linkedObject);
				}
			}
			return result;
		}

		public IRSECoreObject GetLinkedObject(string relation, GetLinkedObjectsFlags flags)
		{
			IRSECoreObject result = null;
			// No null check on m_CpuCoreObject here. A missing link yields null rather than a
			// wrapper.
			ICoreObject linkedObject = m_CpuCoreObject.GetLinkedObject(relation, flags);
			if (linkedObject != null)
			{
				result = new RSECoreObject(linkedObject);
			}
			return result;
		}

		public IRSECoreObject CreateRseCpuSettingsDataInstance(CreateParams createParams)
		{
			ICoreObject coreObject = null;
			IRSECoreObject result = null;
			// Creates the settings object in this object's context with this object as owner. The
			// result is wrapped only when creation returns an object.
			coreObject = RseCpuSettingsData.CreateInstance(m_CpuCoreObject.Context, m_CpuCoreObject, createParams);
			if (coreObject != null)
			{
				result = new RSECoreObject(coreObject);
			}
			return result;
		}

		public IRSECoreObject CreateIPIRseCpuSettingsDataInstance(CreateParams createParams)
		{
			ICoreObject coreObject = null;
			IRSECoreObject result = null;
			// Same as CreateRseCpuSettingsDataInstance, but for the IPI variant of the settings
			// data.
			coreObject = IPIRseCpuSettingsData.CreateInstance(m_CpuCoreObject.Context, m_CpuCoreObject, createParams);
			if (coreObject != null)
			{
				result = new RSECoreObject(coreObject);
			}
			return result;
		}

		public IMemberContainer GetBlockInterfaceSection(Section section)
		{
			return MemberViewUtils.GetBlockInterfaceSection(m_CpuCoreObject, section);
		}

		public ICodeBlock CreateCodeblock(IBlockService blockService, string name, RseBlockClassType rseBlockClassType, int number, ProgrammingLanguage programmingLanguage, NameObjectCollection initialValues)
		{
			ICodeBlock result;
			if (blockService != null)
			{
				// Maps the RSE class first. Unmapped values reach the factory as
				// BlockClass.Unknown. A null service returns null without creating anything.
				BlockClass blockType = RseBlockClass.GetBlockClass(rseBlockClassType);
				result = ((IBlockFactoryLegacy)blockService).CreateCodeblock(m_CpuCoreObject, name, blockType, number, programmingLanguage, initialValues);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public IRSECoreObject GetAppropriateFolder(IFolderService folderService)
		{
			// Asks the folder service for the folder that holds CodeBlockData objects under this
			// object, passing true as the third argument. A null result still gets wrapped, so the
			// returned wrapper may hold null.
			return new RSECoreObject(folderService.GetAppropriateFolder(m_CpuCoreObject, m_CpuCoreObject.Context.Meta.GetObjectType(typeof(CodeBlockData).FullName), true));
		}

		public IRSECoreObject FindBlockByName(IBlockService blockService, RseBlockClassType rseBlockClassType, string blockName)
		{
			IRSECoreObject result = null;
			if (blockService != null)
			{
				// Searches by name within one block class. Without a service or a hit the result
				// is null.
				BlockClass blockClass = RseBlockClass.GetBlockClass(rseBlockClassType);
				ICoreObject coreObject = ((IBlockLookupLegacy)blockService).FindBlockByName(m_CpuCoreObject, blockClass, blockName);
				if (coreObject != null)
				{
					result = new RSECoreObject(coreObject);
				}
			}
			return result;
		}

		public bool IsRSEBlock()
		{
			bool result = false;
			// The block counts as an RSE block only when its VelvoTroHeaderData header passes
			// every test in the static IsRSEBlock below.
			if (m_CpuCoreObject.GetAttributeSet(typeof(VelvoTroHeaderData)) is VelvoTroHeaderData plcHeaderData && IsRSEBlock(plcHeaderData))
			{
				result = true;
			}
			return result;
		}

		public void AddAggregatedElementsLink(IRSECoreObject ob85CoreObject)
		{
			// Links the other wrapper's raw object into this object's AggregatedElements relation.
			// The other wrapper's TheObject must be an ICoreObject.
			m_CpuCoreObject.AddLink(FolderData.AggregatedElements, (ICoreObject)ob85CoreObject.TheObject);
		}

		private static bool IsRSEBlock(VelvoTroHeaderData plcHeaderData)
		{
			bool result = false;
			// All four header checks must hold: a family of RSED or RSEDIAG, a fixed author
			// string, and a header name of RSE, RSE4 or RSE7. Each comparison goes through
			// DnnModule.EqualWithInvariantCulture.
			if (plcHeaderData != null && plcHeaderData.HeaderFamily != null && IsRSEFamily(plcHeaderData.HeaderFamily) && DnnModule.EqualWithInvariantCulture("SIMATIC", plcHeaderData.HeaderAuthor) && plcHeaderData.HeaderName != null && IsRSEHeaderName(plcHeaderData.HeaderName))
			{
				result = true;
			}
			return result;
		}

		private static bool IsRSEFamily(string family)
		{
			// Returns true for either of the two family strings and false otherwise. For example,
			// "RSEDIAG" fails the first test and then passes the second.
			if (!DnnModule.EqualWithInvariantCulture("RSED", family))
			{
				return DnnModule.EqualWithInvariantCulture("RSEDIAG", family);
			}
			return true;
		}

		private static bool IsRSEHeaderName(string headerName)
		{
			// Three accepted names. "RSE4" fails the first test, passes the second, and so the
			// method returns true.
			if (!DnnModule.EqualWithInvariantCulture("RSE", headerName) && !DnnModule.EqualWithInvariantCulture("RSE4", headerName))
			{
				return DnnModule.EqualWithInvariantCulture("RSE7", headerName);
			}
			return true;
		}

		public void SetAllDevicesToDirty(IWorkingContext workingContext, ref IRseAlarmService rseAlarmService, IServiceProvider serviceProvider)
		{
			// Nothing happens, not even the service lookup, when the object has no Devices links.
			// In that case the ref parameter stays unresolved for the caller.
			ICoreObjectCollection coreObjectCollection = m_CpuCoreObject.TryGetLinkedObjects("Devices", GetLinkedObjectsFlags.WeakReferences);
			if (coreObjectCollection == null || coreObjectCollection.Count == 0)
			{
				return;
			}
			// The resolved alarm service is written back through ref, so repeated calls with the
			// same variable resolve it only once.
			if (rseAlarmService == null)
			{
				rseAlarmService = (IRseAlarmService)serviceProvider.GetService(typeof(IRseAlarmService));
			}
			if (m_HwcnChangeObserver == null)
			{
				m_HwcnChangeObserver = DlcManagerHelper.LoadByName<IHwcnChangeObserver>(workingContext, "Siemens.Simatic.HwConfiguration.Basics.Services.ChangeObserver.HwcnChangeObserver", true);
			}
			// A fresh collection from the context gathers the controllers that have system
			// diagnostic alarms. They are marked dirty together after the loop.
			ICoreObjectCollection coreObjectCollection2 = m_CpuCoreObject.Context.GetCoreObjectCollectionContainer();
			foreach (ICoreObject item in coreObjectCollection)
			{
				// Skips null devices and devices that are deleting or deleted before any type
				// test.
				if (item == null || item.IsDeleting || item.IsDeleted)
				{
					continue;
				}
				ICoreObject coreObject;
				// A device that is itself a supported controller is used directly. Otherwise the
				// first supported controller among its DeviceItems is used.
				if (new RSECoreObject(item).IsControllerSupportByRSE())
				{
					coreObject = item;
				}
				else
				{
					coreObject = GetPlcFromDeviceItems(item);
				}
				if (coreObject != null)
				{
					ICoreObjectCollection allSysDiagAlarms = rseAlarmService.GetAllSysDiagAlarms(coreObject);
					// Only controllers with at least one system diagnostic alarm are collected.
					if (allSysDiagAlarms != null && allSysDiagAlarms.Count > 0)
					{
						coreObjectCollection2.Add(coreObject);
					}
				}
			}
			SetDirtyForAllplcColl(coreObjectCollection2, m_HwcnChangeObserver);
		}

		private void SetDirtyForAllplcColl(ICoreObjectCollection plcColl, IHwcnChangeObserver hwcnChangeObserver)
		{
			// With no observer, nothing is marked dirty; a failed load in SetAllDevicesToDirty
			// therefore skips marking.
			if (hwcnChangeObserver == null)
			{
				return;
			}
			foreach (object item in plcColl)
			{
				// Marks each collected controller's parent dirty, not the controller itself.
				ICoreObject parent = ((ICoreObject)item).GetParent();
				hwcnChangeObserver.SetDirty(parent);
			}
		}

		private ICoreObject GetPlcFromDeviceItems(ICoreObject device)
		{
			ICoreObject result = null;
			ICoreObjectCollection coreObjectCollection = device.TryGetLinkedObjects("DeviceItems", GetLinkedObjectsFlags.WeakReferences);
			if (coreObjectCollection != null && coreObjectCollection.Count > 0)
			{
				// Returns the first matching device item in collection order; later matches are
				// ignored.
				foreach (ICoreObject item in coreObjectCollection)
				{
					if (new RSECoreObject(item).IsControllerSupportByRSE())
					{
						result = item;
						break;
					}
				}
			}
			return result;
		}

		public IBrowsableTypeInfo GetBrowsableType()
		{
			IBrowsableTypeInfo result;
			IBrowsable browsable = GetIBrowsable();
			if (browsable != null)
			{
				result = browsable.GetBrowsableType();
			}
			else
			{
				result = null;
			}
			return result;
		}

		private IBrowsable GetIBrowsable()
		{
			// Uses the wrapped object directly when it implements IBrowsable, otherwise asks it as
			// a service provider. The object must implement IServiceProvider for that second step.
			IBrowsable browsable = m_CpuCoreObject as IBrowsable;
			if (browsable == null)
			{
				browsable = (IBrowsable)((IServiceProvider)m_CpuCoreObject).GetService(typeof(IBrowsable));
			}
			return browsable;
		}

		public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			IBrowsableCollection result;
			IBrowsable browsable = GetIBrowsable();
			if (browsable != null)
			{
				// Delegates every argument unchanged and returns null when no browsable is
				// available.
				result = browsable.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public void SetSysDiagAlarmLastModifiedTime(IWorkingContext workingContext)
		{
			// Needs both a working context and a wrapped object. Any missing facade or attribute
			// access makes the call a silent no-op.
			if (workingContext != null && m_CpuCoreObject != null)
			{
				IDlcManager dlcManager = workingContext.DlcManager;
				IHwcnBasicsFacade hwcnBasicsFacade = null;
				if (dlcManager != null)
				{
					hwcnBasicsFacade = dlcManager.Load(HwcnBasicsFacadeName) as IHwcnBasicsFacade;
				}
				if (hwcnBasicsFacade != null)
				{
					IConfigObject configObject = hwcnBasicsFacade.GetConfigObject(m_CpuCoreObject);
					if (configObject != null && configObject.AttributeAccess != null)
					{
						// Stores the current UTC time. If setting fails with AttributeNotFound,
						// the attribute is added with that same value, so the first call creates
						// it and later calls overwrite it.
						DateTime now = DateTime.UtcNow;
						AttributeAccessCode attributeAccessCode = configObject.AttributeAccess.SetAnyAttribute<DateTime>(SysDiagAlarmLastModifiedTimeAttribute, now);
						if (attributeAccessCode != null && attributeAccessCode.Code == AttributeAccessCode.AccessCode.AttributeNotFound)
						{
							configObject.AttributeAccess.AddAnyAttribute<DateTime>(SysDiagAlarmLastModifiedTimeAttribute, null, now, false, true);
						}
					}
				}
			}
		}

		public bool IsNotSupportedAfterUpload()
		{
			bool result = false;
			// Reads a generic expando attribute. Only a boxed bool counts, so a missing set, a
			// missing attribute or a value of another type all give false.
			object attribute = GetGenericAttributeSetExpandoInformationData()?.GetAttribute("NotSupportedAfterUpload");
			if (attribute is bool notSupportedAfterUpload)
			{
				result = notSupportedAfterUpload;
			}
			return result;
		}

		private IGenericAttributeSet GetGenericAttributeSetExpandoInformationData()
		{
			if (m_CpuCoreObject == null)
			{
				// Throws rather than returning null when no object is wrapped, so
				// IsNotSupportedAfterUpload fails loudly in that case.
				throw new MemberAccessException("m_CpuCoreObject");
			}
			return (IGenericAttributeSet)m_CpuCoreObject.GetAttributeSet(typeof(IExpandoInformationData));
		}

		public void SetSysDiagAlarmLastModifiedTimeOnPartnerCpu(IServiceProvider serviceProvider, IWorkingContext workingContext, bool newAttributeValue)
		{
			// Looks up the redundant partner first and then the leading partner. A partner that is
			// this same object is ignored.
			ICoreObject partnerCpu = GetPartnerCpuWithinHRSystem(m_CpuCoreObject);
			if (partnerCpu != null && partnerCpu != m_CpuCoreObject)
			{
				RSECoreObject partnerCoreObject = new RSECoreObject(partnerCpu);
				// The facade is null unless the service provider is an RseBusinessLogic. The
				// instance data is disposed at the end of the using block.
				using (RseInstanceData rseInstanceData = new RseInstanceData(GetRseIecplFacade(serviceProvider), partnerCoreObject, new ObjectFrameAccessorService(), serviceProvider, false))
				{
					// Writes the setting, and copies the timestamp, only when the partner's value
					// differs. An unchanged value touches neither the setting nor the timestamp.
					if (rseInstanceData.SettingsProxy.NetworkFaultsAsMaintenance != newAttributeValue)
					{
						rseInstanceData.SettingsProxy.NetworkFaultsAsMaintenance = newAttributeValue;
						SetSysDiagAlarmLastModifiedTimeOnPartnerCpu(partnerCpu, workingContext);
					}
				}
			}
		}

		private IRSEIecplFacade GetRseIecplFacade(IServiceProvider serviceProvider)
		{
			IRSEIecplFacade result = null;
			// Builds a new facade from the business logic's working context each time. Other
			// provider types give null.
			if (serviceProvider is RseBusinessLogic rseBusinessLogic)
			{
				result = new RseIecplFacade(rseBusinessLogic.WorkingContext);
			}
			return result;
		}

		private void SetSysDiagAlarmLastModifiedTimeOnPartnerCpu(ICoreObject partnerCpu, IWorkingContext workingContext)
		{
			// Copies this CPU's stored timestamp to the partner. The copy happens only when
			// reading it reports Success, so a missing attribute on this CPU leaves the partner
			// unchanged.
			IHwcnBasicsFacade hwcnBasicsFacade = HwcnBasicsFacade(workingContext);
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			DateTime timeStamp = DateTime.MinValue;
			if (hwcnBasicsFacade != null)
			{
				timeStamp = GetTimeStamp(hwcnBasicsFacade, ref attributeAccessCode);
			}
			if (attributeAccessCode != null && attributeAccessCode.Code == AttributeAccessCode.AccessCode.Success)
			{
				SetTimeStamp(hwcnBasicsFacade, partnerCpu, timeStamp);
			}
		}

		private DateTime GetTimeStamp(IHwcnBasicsFacade hwcnBasicsFacade, ref AttributeAccessCode accesscode)
		{
			DateTime result = DateTime.MinValue;
			// Reads from this CPU, not the partner. The facade result is cast to IConfigObject
			// without a null check. The access code object passed in receives the read status.
			IAttributeAccess attributeAccess = ((IConfigObject)hwcnBasicsFacade.GetConfigObject(m_CpuCoreObject)).AttributeAccess;
			if (attributeAccess != null)
			{
				result = attributeAccess.GetAnyAttribute<DateTime>(SysDiagAlarmLastModifiedTimeAttribute, accesscode, DateTime.MinValue);
			}
			return result;
		}

		private static void SetTimeStamp(IHwcnBasicsFacade hwcnBasicsFacade, ICoreObject partnerCpu, DateTime timestamp)
		{
			IConfigObject configObject = hwcnBasicsFacade.GetConfigObject(partnerCpu);
			// Same set-then-add-on-AttributeNotFound pattern as SetSysDiagAlarmLastModifiedTime,
			// but with the copied timestamp instead of the current time.
			AttributeAccessCode attributeAccessCode = configObject.AttributeAccess.SetAnyAttribute<DateTime>(SysDiagAlarmLastModifiedTimeAttribute, timestamp);
			if (attributeAccessCode != null && attributeAccessCode.Code == AttributeAccessCode.AccessCode.AttributeNotFound)
			{
				configObject.AttributeAccess.AddAnyAttribute<DateTime>(SysDiagAlarmLastModifiedTimeAttribute, null, timestamp, false, true);
			}
		}

		private static IHwcnBasicsFacade HwcnBasicsFacade(IWorkingContext workingContext)
		{
			IHwcnBasicsFacade result = null;
			// Null-safe on the working context, unlike GetHwcnBasicsFacade, which dereferences
			// DlcManager without a check.
			IDlcManager dlcManager = workingContext?.DlcManager;
			if (dlcManager != null)
			{
				result = dlcManager.Load(HwcnBasicsFacadeName) as IHwcnBasicsFacade;
			}
			return result;
		}

		private ICoreObject GetPartnerCpuWithinHRSystem(ICoreObject plcObject)
		{
			// The RedundantPartner link wins. LeadingRedundantPartner is only consulted when it is
			// absent, and a result of null means no partner.
			ICoreObject partnerCpu = plcObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
			if (partnerCpu == null)
			{
				partnerCpu = plcObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
			}
			return partnerCpu;
		}

		public int GetMaxStringLengthConstraintValue(string sAttributeName)
		{
			// Walks the meta model, from the RseCpuSettingsData object type to the
			// IRseCpuSettingsData attribute set to the named attribute, and reads that attribute's
			// constraints.
			IConstraintInfoCollection constraints = m_CpuCoreObject.Context.Meta.GetObjectType(typeof(RseCpuSettingsData).ToString()).AttributeSets[typeof(IRseCpuSettingsData).ToString()].Attributes[sAttributeName].Constraints;
			bool found = false;
			int value = 0;
			foreach (IConstraintInfo constraintInfo in constraints)
			{
				// Only the first MaxLength constraint is used. If its value does not parse, the
				// result is 0, exactly as when no such constraint exists.
				if (constraintInfo.ConstraintType == ConstraintType.MaxLength)
				{
					found = int.TryParse(constraintInfo.Value, out value);
					break;
				}
			}
			if (!found)
			{
				return 0;
			}
			return value;
		}

		public IObjectTypeInfo GetObjectType(string fullName)
		{
			return m_CpuCoreObject.Context.Meta.GetObjectType(fullName);
		}

		public void SetTargetFolderBlocks(IRSEIecplFacade rseIecplFacade, IFolderService folderService, ref IBatch batchCompiler)
		{
			IObjectTypeInfo objectType = GetObjectType(CodeBlockData.FullName);
			// Resolves the controller target through the facade and then the blocks folder under
			// it. The result is stored on the batch passed by ref; the third argument false
			// differs from GetAppropriateFolder above.
			ICoreObject controllerTarget = rseIecplFacade.GetControllerTarget((IBrowsable)m_CpuCoreObject);
			batchCompiler.TargetFolderBlocks = folderService.GetAppropriateFolder(controllerTarget, objectType, false);
		}

		public void SetTargetFolderTypes(IRSEIecplFacade rseIecplFacade, IFolderService folderService, ref IBatch batchCompiler)
		{
			IObjectTypeInfo objectType = GetObjectType(UserTypeData.FullName);
			ICoreObject controllerTarget = rseIecplFacade.GetControllerTarget((IBrowsable)m_CpuCoreObject);
			// Same as SetTargetFolderBlocks, but for the UserTypeData folder, stored in
			// TargetFolderTypes.
			batchCompiler.TargetFolderTypes = folderService.GetAppropriateFolder(controllerTarget, objectType, false);
		}

		public Automation.ObjectFrame.ICoreFileInfo GetCoreFileInfo()
		{
			Automation.ObjectFrame.ICoreFileInfo result = null;
			// Returns null when the wrapped object provides no ICoreFile service.
			if (((IServiceProvider)m_CpuCoreObject).GetService(typeof(Automation.ObjectFrame.ICoreFile)) is Automation.ObjectFrame.ICoreFile coreFile)
			{
				result = coreFile.GetFile();
			}
			return result;
		}

		public void DeleteTempSCLRSECallCoreObjects()
		{
			foreach (ICoreObject item in m_CpuCoreObject.GetLinkedObjects("Children", GetLinkedObjectsFlags.WeakReferences))
			{
				// Deletes only ExternalSourceData children whose name starts with the prefix
				// below. The match is invariant-culture and runs through
				// DnnModule.StartsWithInvariantCulture.
				if (item != null && item.IsTypeOf(typeof(ExternalSourceData)) && item.GetAttributeSet(typeof(ICoreAttributes)) is ICoreAttributes coreAttributes)
				{
					string name = coreAttributes.Name;
					if (name != null && DnnModule.StartsWithInvariantCulture(name, "tempSCLRSECall"))
					{
						item.Delete();
					}
				}
			}
		}

		public IRSECoreObject CreateExternalSourceDataInstance()
		{
			// Creates a new ExternalSourceData child under this object and wraps it.
			return new RSECoreObject(ExternalSourceData.CreateInstance(m_CpuCoreObject.Context, m_CpuCoreObject));
		}

		public Automation.ObjectFrame.ICoreFile SetCoreFileName(string fileName, string ext)
		{
			// Without an ICoreFile service nothing changes and null is returned. Otherwise the
			// extension, lower-cased invariantly, becomes the subtype before the file name is set.
			Automation.ObjectFrame.ICoreFile coreFile = ((IServiceProvider)m_CpuCoreObject).GetService(typeof(Automation.ObjectFrame.ICoreFile)) as Automation.ObjectFrame.ICoreFile;
			if (coreFile != null)
			{
				((ICoreAttributes)m_CpuCoreObject.GetAttributeSet(typeof(ICoreAttributes))).Subtype = ext.ToLowerInvariant();
				coreFile.SetFile(fileName);
			}
			return coreFile;
		}

		public bool GetFBDBNameAndNumber(IXRefInformation xrefInfo, out string sDBName, out int iDBNumber)
		{
			int index = 0;
			bool result = false;
			ICoreObject coreObject = null;
			IGeneralBlockSourceData generalBlockSourceData = null;
			string dbName = null;
			int dbNumber = 0;
			// Takes DB blocks used by this block (third argument false) and stops at the first one
			// whose language is FBD. Earlier DBs in other languages are skipped.
			IList<ICoreObject> blocksUsedBy = xrefInfo.GetBlocksUsedBy(m_CpuCoreObject, BlockClass.DB, false);
			while (index < blocksUsedBy.Count)
			{
				coreObject = blocksUsedBy[index++];
				if (coreObject != null)
				{
					generalBlockSourceData = coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
					if (generalBlockSourceData != null && generalBlockSourceData.BlockLanguage == Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage.FBD)
					{
						result = true;
						break;
					}
				}
			}
			if (result)
			{
				// The name comes from the found DB's ICoreAttributes and stays null without that
				// set. The number always comes from the set already checked in the loop.
				ICoreAttributes coreAttributes = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
				if (coreAttributes != null)
				{
					dbName = coreAttributes.Name;
				}
				dbNumber = generalBlockSourceData.Number;
			}
			// With no FBD DB found, the outputs are null and 0 and the method returns false.
			sDBName = dbName;
			iDBNumber = dbNumber;
			return result;
		}

		public void RestoreBrivobexComment(object netWorkCoreText)
		{
			using (ICoreObjectCollection coreObjectCollection = m_CpuCoreObject.GetLinkedObjects("Children", GetLinkedObjectsFlags.WeakReferences))
			{
				// Copies the given text only into the first CoreText child; any further CoreText
				// children are left unchanged.
				foreach (ICoreObject item in coreObjectCollection)
				{
					if (item.IsTypeOf(typeof(CoreText)))
					{
						ICoreText coreText = item as ICoreText;
						SetMultiText((ICoreText)netWorkCoreText, coreText);
						break;
					}
				}
			}
		}

		public IRSECoreObject GetCpuObjectFromDeviceObject()
		{
			// Gathers this object's Elements and their Elements, then keeps the one controller
			// found among them.
			ICoreObjectCollectionContainer andAddContainers = GetAndAddContainers();
			return GetCPUObjectIfExactOneExist(andAddContainers);
		}

		private IRSECoreObject GetCPUObjectIfExactOneExist(ICoreObjectCollection rackElements)
		{
			IRSECoreObject result = null;
			IObjectTypeInfo objectTypeInfo;
			// Returns a wrapper only when exactly one element has the object type name
			// S7ControllerTargetData. With zero matches, or as soon as a second match appears, it
			// returns null.
			foreach (ICoreObject rackElement in rackElements)
			{
				objectTypeInfo = rackElement.GetObjectType();
				if (!DnnModule.EqualWithInvariantCulture("S7ControllerTargetData", objectTypeInfo.Name))
				{
					continue;
				}
				if (result == null)
				{
					result = new RSECoreObject(rackElement);
					continue;
				}
				result = null;
				break;
			}
			return result;
		}

		private ICoreObjectCollectionContainer GetAndAddContainers()
		{
			// Follows forward links, back links and children. The same flags apply to both levels.
			GetLinkedObjectsFlags flags = GetLinkedObjectsFlags.ForwardReferences | GetLinkedObjectsFlags.BackReferences | GetLinkedObjectsFlags.Children;
			ICoreObjectCollectionContainer coreObjectCollectionContainer = m_CpuCoreObject.Context?.GetCoreObjectCollectionContainer();
			if (coreObjectCollectionContainer != null)
			{
				// Collects two levels: this object's Elements, then the Elements of each of those.
				// Deeper levels are not searched. Without a context the container is null, and the
				// caller's foreach would then throw.
				ICoreObjectCollection linkedObjects = m_CpuCoreObject.GetLinkedObjects("Elements", flags);
				coreObjectCollectionContainer.Add(linkedObjects);
				for (int i = 0; i < linkedObjects.Count; i++)
				{
					coreObjectCollectionContainer.Add(linkedObjects[i].GetLinkedObjects("Elements", flags));
				}
			}
			return coreObjectCollectionContainer;
		}

		public void RegisterLoadTypes(ICompileLoadTypeService ctls)
		{
			bool dgrseRegistered = false;
			bool rsesdbRegistered = false;
			bool rses7BlockRegistered = false;
			// A null list of registered types makes all three types count as unregistered.
			IList<string> loadTypes4Download = ctls.GetLoadTypes4Download(m_CpuCoreObject);
			if (loadTypes4Download != null)
			{
				dgrseRegistered = loadTypes4Download.Contains("DGRSE");
				rsesdbRegistered = loadTypes4Download.Contains("RSESDB");
				rses7BlockRegistered = loadTypes4Download.Contains("RSES7BLOCK");
			}
			// Each of the three load types is registered only if missing, so repeated calls never
			// register a type twice.
			if (!dgrseRegistered)
			{
				ctls.RegisterLoadType4Download(m_CpuCoreObject, "DGRSE");
			}
			if (!rsesdbRegistered)
			{
				ctls.RegisterLoadType4Download(m_CpuCoreObject, "RSESDB");
			}
			if (!rses7BlockRegistered)
			{
				ctls.RegisterLoadType4Download(m_CpuCoreObject, "RSES7BLOCK");
			}
		}

		public Automation.ObjectFrame.Notification.INotificationService GetNotificationService()
		{
			Automation.ObjectFrame.Notification.INotificationService result = null;
			// Asks the persistence layer, not the object, for the notification service. Without
			// persistence the result is null.
			ICorePersistence persistence = m_CpuCoreObject.Persistence;
			if (persistence != null)
			{
				result = (Automation.ObjectFrame.Notification.INotificationService)((IServiceProvider)persistence).GetService(typeof(Automation.ObjectFrame.Notification.INotificationService));
			}
			return result;
		}

		private void SetMultiText(ICoreText blockCoreText, ICoreText coreText)
		{
			if (blockCoreText != null && coreText != null)
			{
				// Copies the text for every culture that the source holds. Cultures present only
				// in the target keep their old text.
				CultureInfo[] allCultures = blockCoreText.GetAllCultures();
				foreach (CultureInfo cultureInfo in allCultures)
				{
					string value = blockCoreText[cultureInfo];
					coreText[cultureInfo] = value;
				}
			}
		}

		public void AddHwcnDataToNodeInfos(INodeBaseInfo hostNode)
		{
			if (hostNode == null)
			{
				throw new ArgumentNullException("hostNode");
			}
			ICoreContext context = m_CpuCoreObject.Context;
			// The host node itself is filled only when it has no parent, that is, when it is the
			// root. Its children are always processed.
			if (hostNode.Parent == null)
			{
				AddHwcnDataToNodeInfo(hostNode, context);
			}
			foreach (INodeBaseInfo child in hostNode.Children)
			{
				AddHwcnDataToNodeInfo(child, context);
			}
		}

		private void AddHwcnDataToNodeInfo(INodeBaseInfo node, ICoreContext context)
		{
			// Nodes with an empty id are skipped together with their whole subtree, because
			// recursion happens only inside this check.
			if (node != null && node.Id.Length != 0)
			{
				ICoreObject coreObjectForObjectId = GetCoreObjectForObjectId(node.Id, context);
				if (coreObjectForObjectId != null)
				{
					node.DeviceItemType = GetDeviceItemType(coreObjectForObjectId);
					node.Subtype = GetSubType(coreObjectForObjectId);
					string configObjectTypeName = "";
					// The IsIE check applies only to CPU or CP subtypes. It sets IsIE when the
					// config object type name contains either of two path fragments, and never
					// clears it.
					if (node.Subtype != null && (node.Subtype.CPU || node.Subtype.CP))
					{
						configObjectTypeName = GetConfigObjectTypeName(coreObjectForObjectId);
						if (configObjectTypeName.Contains("\\IE\\"))
						{
							node.IsIE = true;
						}
						else if (configObjectTypeName.Contains("\\CP\\GBIT\\Interface\\"))
						{
							node.IsIE = true;
						}
					}
					// Recurses only below nodes whose id resolves to an object. Children of an
					// unresolved node are not visited.
					foreach (INodeBaseInfo child in node.Children)
					{
						AddHwcnDataToNodeInfo(child, context);
					}
				}
			}
		}

		private static string GetConfigObjectTypeName(ICoreObject coreObject)
		{
			string result = "";
			if (coreObject != null)
			{
				// Requests IConfigBaseData with the second argument false and returns "" when it
				// is absent, so callers can use Contains without a null check.
				if (coreObject.GetAttributeSet(typeof(IConfigBaseData), false) is IConfigBaseData configBaseData)
				{
					result = configBaseData.ConfigObjectTypeName;
				}
			}
			return result;
		}

		private static IRSEDeviceItemType GetDeviceItemType(ICoreObject configBaseCoreObject)
		{
			// Wraps the device item type in the local DeviceItemType alias. Returns null without
			// IDeviceItemData.
			if (configBaseCoreObject.GetAttributeSet(typeof(IDeviceItemData), false) is IDeviceItemData deviceItemData)
			{
				return new DeviceItemType(deviceItemData.DeviceItemType);
			}
			return null;
		}

		private static ISubtype GetSubType(ICoreObject coreObject)
		{
			ISubtype result = null;
			if (coreObject != null)
			{
				// Builds a temporary wrapper so that Subtype.Get can read the object through
				// IRSECoreObject.
				result = Siemens.Welrator.RSE.Logic.Services.Subtype.Get(new RSECoreObject(coreObject));
			}
			return result;
		}

		private static ICoreObject GetCoreObjectForObjectId(string objectId, ICoreContext coreContext)
		{
			// Null, empty and unparsable ids throw argument exceptions. A parse FormatException is
			// wrapped as the inner exception. A valid id with no instance returns the lookup
			// result as is.
			if (objectId == null)
			{
				throw new ArgumentNullException("objectId");
			}
			if (objectId.Length == 0)
			{
				throw new ArgumentException("Empty object id given", "objectId");
			}
			if (coreContext == null)
			{
				throw new ArgumentNullException("coreContext");
			}
			ObjectId id;
			try
			{
				id = ObjectId.Parse(objectId);
			}
			catch (FormatException innerException)
			{
				throw new ArgumentException("No valid object Id Given", "objectId", innerException);
			}
			return coreContext.LookupInstance(id);
		}

		public void SetMakeDataResponsibleClient(string sValue)
		{
			// The direct cast throws if the attribute set is of another type. A missing set is
			// skipped silently.
			IMakeData makeData = (IMakeData)m_CpuCoreObject.GetAttributeSet(typeof(IMakeData));
			if (makeData != null)
			{
				makeData.ResponsibleClient = sValue;
			}
		}

		public void AddBlockAddedHandler(IBlockService blockService, RseBlockClassType rseBlockClassType, object cookie)
		{
			// Cookie must be an RseBlockService.BlockCookie, or the cast throws. The added handler
			// registered is the cookie's BlockChangedEventHandler.
			BlockClass blockType = RseBlockClass.GetBlockClass(rseBlockClassType);
			RseBlockService.BlockCookie blockCookie = (RseBlockService.BlockCookie)cookie;
			((IBlockEventsLegacy)blockService).AddBlockAddedHandler(m_CpuCoreObject, blockType, blockCookie.BlockChangedEventHandler);
		}

		public void AddBlockDeletedHandler(IBlockService blockService, RseBlockClassType rseBlockClassType, object cookie)
		{
			// Registers the cookie's BlockDeletedEventHandler. RemoveBlockDeletedHandler must
			// later receive the same cookie and class for removal to match.
			BlockClass blockType = RseBlockClass.GetBlockClass(rseBlockClassType);
			RseBlockService.BlockCookie blockCookie = (RseBlockService.BlockCookie)cookie;
			((IBlockEventsLegacy)blockService).AddBlockDeletedHandler(m_CpuCoreObject, blockType, blockCookie.BlockDeletedEventHandler);
		}

		public void RemoveBlockDeletedHandler(IBlockService blockService, RseBlockClassType rseBlockClassType, object cookie)
		{
			// Mirrors AddBlockDeletedHandler and unregisters the same delegate from the cookie.
			BlockClass blockType = RseBlockClass.GetBlockClass(rseBlockClassType);
			RseBlockService.BlockCookie blockCookie = (RseBlockService.BlockCookie)cookie;
			((IBlockEventsLegacy)blockService).RemoveBlockDeletedHandler(m_CpuCoreObject, blockType, blockCookie.BlockDeletedEventHandler);
		}

		public IPropertyAdapter GetPropertyAdapter()
		{
			IPropertyAdapter result = null;
			// Looks up one fixed property key in the property container. Returns null when the
			// object offers no IPropertyContainer service.
			if (m_CpuCoreObject.GetCoreService(typeof(IPropertyContainer)) is IPropertyContainer propertyContainer)
			{
				result = propertyContainer["PlcLanguages.BlockLogic.Block.Password"];
			}
			return result;
		}

		public object GetSystemfolder(IIECPLSystemfolderService systemFolderService)
		{
			// Asks the service for one fixed named system folder under this object.
			return systemFolderService.GetSystemfolder(m_CpuCoreObject, "ReportSystemErrorFolder");
		}

		public bool ControllerSupportbyRSE()
		{
			bool result = false;
			// Wider than IsControllerSupportByRSE: it also accepts NonProgrammableTargetData and
			// one object type matched by its TypeId. A null object type gives false.
			IObjectTypeInfo objectType = m_CpuCoreObject.GetObjectType();
			if (objectType != null)
			{
				if (objectType.IsTypeOf(ConfigControllerTargetData.FullName) || objectType.IsTypeOf(NonProgrammableTargetData.FullName))
				{
					result = true;
				}
				else
				{
					if (objectType.Id == (TypeId)69799938u)
					{
						result = true;
					}
				}
			}
			return result;
		}

		public IRseCpuSettingsData GetRseCpuSettingsDataAttributeSet()
		{
			return m_CpuCoreObject.GetAttributeSet(typeof(IRseCpuSettingsData)) as IRseCpuSettingsData;
		}

		public List<IRSECoreObject> GetListBlocksByTypeAndSubtype(IBlockService blockService, RseBlockClassType rseBlockClassType, string subtype)
		{
			// The helper receives this object together with the mapped block class; the result is
			// wrapped into a list that is never null.
			IList foundBlocks = BlockLookupUtil.GetBlocksByTypeAndSubtype(blockService, m_CpuCoreObject, RseBlockClass.GetBlockClass(rseBlockClassType), subtype);
			return GetListRSEBlocks(foundBlocks);
		}

		private List<IRSECoreObject> GetListRSEBlocks(IList foundBlocks)
		{
			// Always returns a list, empty on null or empty input, unlike the array overloads of
			// GetRSEBlocks.
			List<IRSECoreObject> rseBlocks = new List<IRSECoreObject>();
			if (foundBlocks != null && foundBlocks.Count > 0)
			{
				foreach (object foundBlock in foundBlocks)
				{
					IRSECoreObject item = new RSECoreObject((ICoreObject)foundBlock);
					rseBlocks.Add(item);
				}
			}
			return rseBlocks;
		}

		public object GetService(Type serviceType)
		{
			// Forwards service requests straight to the wrapped object. The object must implement
			// IServiceProvider.
			return ((IServiceProvider)m_CpuCoreObject).GetService(serviceType);
		}

		public IList<int> GetIecplOBNumbers()
		{
			// Loads once per wrapper. A missing config object, or a list that parses empty, is
			// replaced by five default OB numbers after an assert, so the result is never empty.
			if (m_IecplOBNumbers == null)
			{
				IConfigBase configBaseObject = GeConfigBaseObject();
				if (configBaseObject != null)
				{
					m_IecplOBNumbers = GetIecplOBNumbersIntern(configBaseObject);
				}
				if (m_IecplOBNumbers == null || m_IecplOBNumbers.Count == 0)
				{
					RseHelper.Assert(condition: false, "Error in data about supported OB's. Using defaults.");
					m_IecplOBNumbers = new List<int>
					{
						1,
						82,
						83,
						85,
						86
					};
				}
			}
			return m_IecplOBNumbers;
		}

		private IList<int> GetIecplOBNumbersIntern(IConfigBase configObjectCpu)
		{
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			string attributeName = "IecplOBNumbers";
			// Reads the list as a string with "" as default. OptionNotAvailable is accepted like
			// Success, and the "" default then parses to an empty list, which the caller replaces
			// with defaults.
			string numberOfOBListEntriesString = configObjectCpu.AttributeAccess.GetAnyAttribute<string>(attributeName, attributeAccessCode, "");
			if (attributeAccessCode.Code == AttributeAccessCode.AccessCode.Success || attributeAccessCode.Code == AttributeAccessCode.AccessCode.OptionNotAvailable)
			{
				// Writes the field as a side effect and returns it. On any other access code the
				// field keeps its earlier value.
				m_IecplOBNumbers = GetAlarmObNumberList(numberOfOBListEntriesString);
			}
			return m_IecplOBNumbers;
		}

		private int GetCpuNumber(IModule plc)
		{
			int result = 0;
			// Null-safe walk to the order id. An empty or missing id gives 0.
			string orderId = plc?.ComponentInfo?.NodeBase?.IdentDataOrderId;
			// Strips all whitespace, then reads three characters from index 4. For example, "ABCD
			// 315 X" becomes "ABCD315X", then "315" becomes 315. The stripped id must have at
			// least seven characters for Substring, and non-digit text gives 0.
			if (!string.IsNullOrEmpty(orderId) && !int.TryParse(Regex.Replace(orderId, "\\s*", "").Substring(4, 3), out result))
			{
				result = 0;
			}
			return result;
		}

		public IList<int> GetIecplSFCList(IModule iModulePlc)
		{
			IList<int> sfcList = new List<int>();
			// Reloads while the cached list is empty, so an empty result is retried on each call
			// instead of being cached for good.
			if (m_IecplSFCList == null || m_IecplSFCList.Count == 0)
			{
				IConfigBase configBaseObject = GeConfigBaseObject();
				if (configBaseObject != null)
				{
					sfcList = GetIecplSFCListIntern(configBaseObject);
				}
				// Defaults depend on the CPU number and the system flags of the module subtype.
				// With a null subtype the list stays empty, and that empty list is stored.
				if (sfcList.Count == 0)
				{
					RseHelper.Assert(condition: false, "Error in data about supported Iecpl SFCList. Using defaults.");
					int cpuNumber = GetCpuNumber(iModulePlc);
					// The module is dereferenced here without a null check; only ComponentInfo is
					// null-guarded.
					ISubtype subtype = iModulePlc.ComponentInfo?.Subtype;
					if (subtype != null)
					{
						sfcList = GetDefaultSupportedSFCList(cpuNumber, subtype.System300, subtype.System400);
					}
				}
				m_IecplSFCList = sfcList;
			}
			return m_IecplSFCList;
		}

		private IList<int> GetIecplSFCListIntern(IConfigBase configObjectCpu)
		{
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			string attributeName = "IecplSFCList";
			// Same read pattern as the OB list. Success and OptionNotAvailable both lead to
			// parsing, and the "" default parses to an empty list.
			string numberOfSFCListEntriesString = configObjectCpu.AttributeAccess.GetAnyAttribute<string>(attributeName, attributeAccessCode, "");
			if (attributeAccessCode.Code == AttributeAccessCode.AccessCode.Success || attributeAccessCode.Code == AttributeAccessCode.AccessCode.OptionNotAvailable)
			{
				m_IecplSFCList = GetSFCNumberList(numberOfSFCListEntriesString);
			}
			// Keeps the field non-null, so GetIecplSFCList can read Count on it safely.
			if (m_IecplSFCList == null)
			{
				m_IecplSFCList = new List<int>();
			}
			return m_IecplSFCList;
		}

		private IConfigBase GeConfigBaseObject()
		{
			IConfigBase result = null;
			// Needs a working context from the wrapped object. With a null working context
			// GetHwcnBasicsFacade returns null and so does this method.
			IWorkingContext workingContext = GetWorkingContext();
			ICoreObject coreObject = TheObject as ICoreObject;
			IHwcnBasicsFacade hwcnBasicsFacade = GetHwcnBasicsFacade(workingContext);
			if (hwcnBasicsFacade != null)
			{
				result = hwcnBasicsFacade.GetConfigObject(coreObject);
			}
			return result;
		}

		private static IList<int> GetAlarmObNumberList(string numberOfOBListEntriesString)
		{
			IList<int> obNumbers = new List<int>();
			// Entries are separated by ';' and each one is a single number or a 'low-high' range.
			// For example, "1;80-83;" gives 1, 80, 81, 82, 83, and the trailing empty entry is
			// skipped.
			string[] entries = numberOfOBListEntriesString.Split(';');
			foreach (string s in entries)
			{
				if (string.IsNullOrEmpty(s))
				{
					continue;
				}
				int lowerBound = 0;
				int upperBound = 0;
				long result;
				// Parsed as long and then cast to int, so values outside int range wrap instead of
				// failing.
				if (long.TryParse(s, out result))
				{
					obNumbers.Add((int)result);
					continue;
				}
				// An unparsable bound stays 0: "5-" gives lower 5 and upper 0, which adds nothing.
				// A part with no number at all leaves both bounds 0 and adds the single value 0.
				// With more than two parts, the last parsable one becomes the upper bound.
				string[] bounds = s.Split('-');
				for (int j = 0; j < bounds.GetLength(0); j++)
				{
					if (long.TryParse(bounds[j], out result))
					{
						if (j == 0)
						{
							lowerBound = (int)result;
						}
						else
						{
							upperBound = (int)result;
						}
					}
				}
				// Inclusive range: "82-86" adds five numbers. A lower bound above the upper bound
				// adds none.
				for (int k = lowerBound; k <= upperBound; k++)
				{
					obNumbers.Add(k);
				}
			}
			return obNumbers;
		}

		/// <summary>
		/// Same format as the OB list. Empty entries (for example from a trailing ';') are
		/// skipped.
		/// </summary>
		private static IList<int> GetSFCNumberList(string numberOfSFCListEntriesString)
		{
			// Parses exactly like GetAlarmObNumberList: single numbers, inclusive 'low-high'
			// ranges, and an upper bound taken from the last parsable part.
			IList<int> sfcNumbers = new List<int>();
			string[] entries = numberOfSFCListEntriesString.Split(';');
			foreach (string entry in entries)
			{
				int lowerBound = 0;
				int upperBound = 0;
				if (string.IsNullOrEmpty(entry))
				{
					continue;
				}
				long result;
				if (long.TryParse(entry, out result))
				{
					sfcNumbers.Add((int)result);
					continue;
				}
				string[] bounds = entry.Split('-');
				for (int j = 0; j < bounds.GetLength(0); j++)
				{
					if (long.TryParse(bounds[j], out result))
					{
						if (j == 0)
						{
							lowerBound = (int)result;
						}
						else
						{
							upperBound = (int)result;
						}
					}
				}
				for (int k = lowerBound; k <= upperBound; k++)
				{
					sfcNumbers.Add(k);
				}
			}
			return sfcNumbers;
		}

		private static IHwcnBasicsFacade GetHwcnBasicsFacade(IWorkingContext workingContext)
		{
			IHwcnBasicsFacade result = null;
			if (workingContext != null)
			{
				// Dereferences DlcManager without a check, unlike HwcnBasicsFacade above.
				result = workingContext.DlcManager.Load(HwcnBasicsFacadeName) as IHwcnBasicsFacade;
			}
			return result;
		}

		public static IList<int> GetDefaultSupportedSFCList(int cpuNumber, bool plcNodeSubtypeSystem300, bool plcNodeSubtypeSystem400)
		{
			IList<int> sfcList = new List<int>();
			// The assert runs with a false condition on every call, so every use of this fallback
			// is reported.
			RseHelper.Assert(condition: false, "Achtung Fallback für SFC aktiv.");
			// The System300 flag is checked first and wins when both flags are set. With neither
			// flag set, the list is empty.
			if (plcNodeSubtypeSystem300)
			{
				sfcList = GetdefaultSupportedSFCListFor3xxPLCs(cpuNumber);
			}
			else if (plcNodeSubtypeSystem400)
			{
				sfcList = GetdefaultSupportedSFCListFor4xxPLCs();
			}
			return sfcList;
		}

		private static IList<int> GetdefaultSupportedSFCListFor4xxPLCs()
		{
			// Returned as an int array typed as IList<int>. The list is fixed-size, so Add on it
			// throws NotSupportedException; callers that cache it must not grow it.
			return new int[]
			{
				0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 14, 15, 17, 18, 19, 20, 21, 22, 23, 24,
				28, 29, 30, 31, 32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 47, 49, 50,
				51, 52, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69, 72, 73, 74, 81, 82, 83,
				84, 101, 102
			};
		}

		private static IList<int> GetdefaultSupportedSFCListFor3xxPLCs(int cpuNumber)
		{
			IList<int> emptyList = new List<int>();
			switch (cpuNumber)
			{
			// Any CPU number other than 312 to 318, including the 0 that GetCpuNumber gives for a
			// missing or unparsable id, yields an empty, growable list.
			default:
				return emptyList;
			case 312:
				// The 312 list lacks 7 and 11 to 15. The lists for 313 to 318 have the same
				// contents as the 4xx list.
				return new int[]
				{
					0, 1, 2, 3, 4, 5, 6, 17, 18, 19, 20, 21, 22, 23, 24,
					28, 29, 30, 31, 32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 47, 49, 50,
					51, 52, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69, 72, 73, 74, 81, 82, 83,
					84, 101, 102
				};
			case 313:
				return new int[]
				{
					0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 14, 15, 17, 18, 19, 20, 21, 22, 23, 24,
					28, 29, 30, 31, 32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 47, 49, 50,
					51, 52, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69, 72, 73, 74, 81, 82, 83,
					84, 101, 102
				};
			case 314:
				return new int[]
				{
					0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 14, 15, 17, 18, 19, 20, 21, 22, 23, 24,
					28, 29, 30, 31, 32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 47, 49, 50,
					51, 52, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69, 72, 73, 74, 81, 82, 83,
					84, 101, 102
				};
			case 315:
				return new int[]
				{
					0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 14, 15, 17, 18, 19, 20, 21, 22, 23, 24,
					28, 29, 30, 31, 32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 47, 49, 50,
					51, 52, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69, 72, 73, 74, 81, 82, 83,
					84, 101, 102
				};
			case 316:
				return new int[]
				{
					0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 14, 15, 17, 18, 19, 20, 21, 22, 23, 24,
					28, 29, 30, 31, 32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 47, 49, 50,
					51, 52, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69, 72, 73, 74, 81, 82, 83,
					84, 101, 102
				};
			case 317:
				return new int[]
				{
					0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 14, 15, 17, 18, 19, 20, 21, 22, 23, 24,
					28, 29, 30, 31, 32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 47, 49, 50,
					51, 52, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69, 72, 73, 74, 81, 82, 83,
					84, 101, 102
				};
			case 318:
				return new int[]
				{
					0, 1, 2, 3, 4, 5, 6, 7, 11, 12, 13, 14, 15, 17, 18, 19, 20, 21, 22, 23, 24,
					28, 29, 30, 31, 32, 33, 34, 36, 37, 38, 39, 40, 41, 42, 43, 44, 47, 49, 50,
					51, 52, 55, 56, 57, 58, 59, 64, 65, 66, 67, 68, 69, 72, 73, 74, 81, 82, 83,
					84, 101, 102
				};
			}
		}

		public static bool IsBlocktypeDB(object blocktype)
		{
			// The argument must be a boxed BlockClass; any other boxed type makes the unboxing
			// cast throw.
			return (BlockClass)blocktype == BlockClass.DB;
		}

		public static bool IsBlockTypeNotEqual(object blocktype, RseBlockClassType rseBlockClassType)
		{
			// An unmapped RSE class becomes Unknown, so a blocktype of Unknown compares equal to
			// it.
			BlockClass blockClass = RseBlockClass.GetBlockClass(rseBlockClassType);
			return (BlockClass)blocktype != blockClass;
		}

		public IList<ICoreObject> GetFBBlocksUsedBy(IXRefInformation xrefInfo)
		{
			// Passes false as the third argument, the same way GetFBDBNameAndNumber queries DBs.
			return xrefInfo.GetBlocksUsedBy(m_CpuCoreObject, BlockClass.FB, false);
		}

		public static BlockId GetNewDBBlockId(int dbNumber, string dbName)
		{
			return new BlockId(BlockClass.DB, dbNumber, dbName);
		}

		public static string GetOperandTypeAsString(IMember dataMember)
		{
			// Casts through IMemberBase to reach the type data; the member must implement it.
			return MapOperandTypeToString(((IMemberBase)dataMember).TypeData.OperandType);
		}

		private static string MapOperandTypeToString(TypeClass operandType)
		{
			// Maps five operand types to their names and returns null for every other type.
			string result = null;
			if (operandType == TypeClass.Bool)
			{
				result = "BOOL";
			}
			else if (operandType == TypeClass.Byte)
			{
				result = "BYTE";
			}
			else if (operandType == TypeClass.DWord)
			{
				result = "DWORD";
			}
			else if (operandType == TypeClass.Int)
			{
				result = "INT";
			}
			else if (operandType == TypeClass.Word)
			{
				result = "WORD";
			}
			return result;
		}

		/// <summary>
		/// Each mapper covers only OB, DB, FC and FB; every other input maps to Unknown. Because of
		/// that, round trips through these helpers never keep SFC, SFB or instance DB classes.
		/// </summary>
		internal static class RseBlockClass
		{
			public static BlockClass GetBlockClass(string subType)
			{
				BlockClass result = BlockClass.Unknown;
				// Exact, case-sensitive match on the subtype string. Null or any other text maps
				// to Unknown.
				switch (subType)
				{
				case "OB":
					result = BlockClass.OB;
					break;
				case "DB":
					result = BlockClass.DB;
					break;
				case "FC":
					result = BlockClass.FC;
					break;
				case "FB":
					result = BlockClass.FB;
					break;
				}
				return result;
			}

			public static BlockClass GetBlockClass(RseBlockClassType rseBlockClass)
			{
				BlockClass result = BlockClass.Unknown;
				switch (rseBlockClass)
				{
				case RseBlockClassType.OB:
					result = BlockClass.OB;
					break;
				case RseBlockClassType.DB:
					result = BlockClass.DB;
					break;
				case RseBlockClassType.FC:
					result = BlockClass.FC;
					break;
				case RseBlockClassType.FB:
					result = BlockClass.FB;
					break;
				}
				return result;
			}

			public static RseBlockClassType GetRseBlockType(object blocktype)
			{
				RseBlockClassType result = RseBlockClassType.Unknown;
				// The argument must be a boxed BlockClass. Classes outside the four mapped ones
				// return RseBlockClassType.Unknown.
				switch ((BlockClass)blocktype)
				{
				case BlockClass.OB:
					result = RseBlockClassType.OB;
					break;
				case BlockClass.DB:
					result = RseBlockClassType.DB;
					break;
				case BlockClass.FC:
					result = RseBlockClassType.FC;
					break;
				case BlockClass.FB:
					result = RseBlockClassType.FB;
					break;
				}
				return result;
			}
		}
	}
}
