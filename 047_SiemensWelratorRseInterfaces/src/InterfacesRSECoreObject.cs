/*
 * Exposes a project object to RSE through one interface that is both browsable and a service
 * provider. It covers identity and state queries, navigation to parents and linked objects,
 * CPU-type flags, block lookup, creation and change handlers, folder and file handling, and access
 * to the CPU settings attribute set. Many members receive the service they work through as a
 * parameter (block, folder, text list, online, notification), so the caller supplies that context
 * on each call. Parents, linked objects and found blocks are typed as IRSECoreObject, so callers
 * can keep navigating through this interface. A few members still expose ICoreObject directly.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Welrator.Rse.Model;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;

namespace Siemens.Welrator.RSE.Interfaces
{
	/// <summary>
	/// IRSECoreObject reduziert die Schnittstelle von ICoreObject auf die
	/// für RSE benötigten Elemente.
	/// </summary>
	public interface IRSECoreObject : IBrowsable, IServiceProvider
	{
		/// <summary>
		/// Typed object, so callers must cast it to the wrapped type they expect.
		/// </summary>
		object TheObject { get; }
		bool IsModified { get; }
		bool IsDeleting { get; }
		/// <summary>
		/// Untyped identity; ObjectId below gives the same kind of information as a typed ObjectId.
		/// </summary>
		Object Id { get; }
		IRSECoreObject GetParent();
		void Delete();
		bool IsTypeOf(string sType);
		/// <summary>
		/// Overload of the string version that takes a Type instead of a type name.
		/// </summary>
		bool IsTypeOf(Type type);
		bool Is1500erCPU { get; }
		bool Is1200G2erCPU { get; }
		IRSECoreObject GetRseCpuSettingsDataCpuCoreObject();
		/// <summary>
		/// The answer is relative to the timestamp passed in, usually the time of the last
		/// generation.
		/// </summary>
		bool IsTimeModified(DateTime timeStampOfLastGeneration);
		bool IsRSEBlock();
		void AddAggregatedElementsLink(IRSECoreObject ob85CoreObject);
		void AddHwcnDataToNodeInfos(Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo hostNode);
		int GetMaxStringLengthConstraintValue(string sAttributeName);
		String ConfigObjectTypeVersion { get; }
		void DeleteTempSCLRSECallCoreObjects();
		IRSECoreObject CreateExternalSourceDataInstance();
		void SetMakeDataResponsibleClient(String sValue);
		void RestoreBrivobexComment(object netWorkCoreText);
		IRSECoreObject GetCpuObjectFromDeviceObject();
		void SetSysDiagAlarmLastModifiedTime(IWorkingContext workingContext);
		/// <summary>
		/// Unlike SetSysDiagAlarmLastModifiedTime, this variant also takes a service provider and
		/// the new attribute value to set.
		/// </summary>
		void SetSysDiagAlarmLastModifiedTimeOnPartnerCpu(IServiceProvider serviceProvider, IWorkingContext workingContext, bool newAttributeValue);
		string FwVersion { get; }
		IWorkingContext GetWorkingContext();
		IList<int> GetIecplOBNumbers();
		IList<int> GetIecplSFCList(Siemens.Welrator.Rse.Interfaces.Adapter.IModule iModulePlc);
		/// <summary>
		/// Looks up the link by relation name with flags; the overload taking a RelationId does the
		/// same by typed relation.
		/// </summary>
		IRSECoreObject GetLinkedObject(string relation, GetLinkedObjectsFlags flags);
		ObjectId ObjectId { get; }
		IBusinessLogicConnector IBusinessLogicConnector { get; }
		ICoreObjectEvents ICoreObjectEvents { get; }
		string ICoreAttributesName { get; }

		IIECPLObject GetIecplObject();
		/// <summary>
		/// rseAlarmService is passed by ref, so the call can replace the caller's reference.
		/// </summary>
		void SetAllDevicesToDirty(IWorkingContext workingContext, ref IRseAlarmService rseAlarmService, IServiceProvider serviceProvider);
		IIECPLObject GetIecplBlObject(IRSEIecplFacade rseIecplFacade);
		ITextList GetTextList254(ITextListService textListService);
		bool IsTargetOnlineStateOnline(IOnlineService onlineService);
		int BlockNumber { get; }

		/// <summary>
		/// Returns an array, so one block class and number may yield zero or several matches.
		/// </summary>
		IRSECoreObject[] FindBlockByAddress(IBlockService blockService, RseBlockClassType rseBlockClassType, int number);

		string Subtype { get; set; }
		IBrowsable GetCoreService();
		bool Is1500erCPUOrPCStationManager { get; }
		bool IsReferenceProject { get; }
		bool IsInnovationPLC { get; }
		/// <summary>
		/// As C# requires for out parameters, sDbName and iDbNumber are assigned on every normal
		/// return, so they alone do not show success; the bool result does that.
		/// </summary>
		bool GetFBDBNameAndNumber(IXRefInformation xrefInfo, out string sDbName, out int iDbNumber);
		string MakeResponsibility { get; }
		object GetRseSettingsName { get; }
		bool IsClean(IHwcnChangeObserver hwcnChangeObserver);
		bool ControllerSupportbyRSE();
		void RegisterLoadTypes(ICompileLoadTypeService ctls);
		int GeneralBlockSourceDataNumber { get; set; }
		INotificationService GetNotificationService();
		IRSECoreObject[] GetBlocksByTypeAndLanguage(IBlockService blockService, RseBlockClassType rseBlockClassType, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language);
		IBlock GetBusinessLogicBlock(IRSEIecplFacade rseIecplFacade);
		/// <summary>
		/// RemoveBlockDeletedHandler takes the same block service, class type and cookie, so the
		/// cookie given at registration identifies the handler to remove.
		/// </summary>
		void AddBlockAddedHandler(IBlockService blockService, RseBlockClassType rseBlockClassType, object cookie);
		void AddBlockDeletedHandler(IBlockService blockService, RseBlockClassType rseBlockClassType, object cookie);
		void RemoveBlockDeletedHandler(IBlockService blockService, RseBlockClassType rseBlockClassType, object cookie);
		IPropertyAdapter GetPropertyAdapter();
		object GetSystemfolder(IIECPLSystemfolderService systemFolderService);
		/// <summary>
		/// Returns the settings data and hands back, through the out parameter, the core object
		/// created for it. GetRseCpuSettingsDataAttributeSet returns only the data.
		/// </summary>
		IRseCpuSettingsData CreateAttributeSet(out ICoreObject rseCpuSettingsObject);
		IRseCpuSettingsData GetRseCpuSettingsDataAttributeSet();
		IRSECoreObject GetLinkedObject(RelationId relationId);
		IRSECoreObject CreateRseCpuSettingsDataInstance(CreateParams createParams);
		IRSECoreObject CreateIPIRseCpuSettingsDataInstance(CreateParams createParams);
		IMemberContainer GetBlockInterfaceSection(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section);
		ICodeBlock CreateCodeblock(IBlockService blockService, string name, RseBlockClassType rseBlockClassType, int number, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage programmingLanguage, NameObjectCollection initialValues);
		List<IRSECoreObject> GetListBlocksByTypeAndLanguage(IBlockService blockService, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage programmingLanguage);
		List<IRSECoreObject> GetListBlocksByTypeAndSubtype(IBlockService blockService, RseBlockClassType rseBlockClassType, string subtype);
		IRSECoreObject GetAppropriateFolder(IFolderService folderService);
		bool IsNotSupportedAfterUpload();
		IRSECoreObject FindBlockByName(IBlockService blockService, RseBlockClassType rseBlockClassType, string blockName);
		int GetNextFreeDBBlockNumber(IBlockService blockService, int tmpNewNumber);
		System.Collections.IList GetUndefBlocksByLanguage(IBlockService blockService, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language);

		/// <summary>
		/// batchCompiler is passed by ref here and in SetTargetFolderTypes, so either call can
		/// replace the caller's batch object.
		/// </summary>
		void SetTargetFolderBlocks(IRSEIecplFacade rseIecplFacade, IFolderService folderService,
			ref IBatch batchCompiler);

		void SetTargetFolderTypes(IRSEIecplFacade rseIecplFacade, IFolderService folderService,
			ref IBatch batchCompiler);

		ICoreFileInfo GetCoreFileInfo();
		/// <summary>
		/// Name and extension are passed separately.
		/// </summary>
		ICoreFile SetCoreFileName(string fileName, string ext);

		IList<ICoreObject> GetFBBlocksUsedBy(IXRefInformation xrefInfo);
	}
	/// <summary>
	/// Undef is 0, so a default-initialized value of this type reads as Undef. The values are not
	/// distinct bits. For example, OB | DB is 8 | 10 = 10, which equals DB, so OR-ing members does
	/// not keep them apart.
	/// </summary>
	public enum RseBlockClassType
	{
		Undef = 0,
		OB = 8,
		DB = 10,
		FC = 12,
		FB = 14,
		// Members the RSE's callers name (values chosen free, bits where the callers combine them):
		None = 15,
		SIMATIC_DB = 16,
		SIMATIC_FB = 17,
		SIMATIC_FC = 18,
		SIMATIC_OB = 19,
		UDT_DEFAULT = 20,
		Unknown = 21,
		eRSEDBType = 22,
		eRSEFBType = 23,
		eRSEOBType = 24,
		ArrayDb = 25,
		Db = 26,
		Dbx = 27,
		Fb = 28,
		Fc = 29,
		GlobalDB = 30,
		GlobalDBx = 31,
		Version = 32,
	}
}
