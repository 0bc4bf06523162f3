/*
 * Defines the context a download transformation reads from: the offline target, services such as
 * IFR, tag, MDD and RID, download information, timestamps, a types comparer and the offline model,
 * plus lookups per area or per object. Several members return a tuple that pairs an
 * IDataAccessResult with its payload, so every such payload comes with its own status.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Internal.Comparison;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.MultilingualConversion;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.RidService;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
	internal interface ILoadContextWithoutOms
	{
		ICoreObject OfflineTarget { get; }

		IFRManager IfrManager { get; }

		ITagService TagService { get; }

		IMDDService MddService { get; }

		VelvoTroDownloadInformation PlcDownloadInformation { get; }

		/// <summary>
		/// RidService is the only member with a setter, so implementations must allow the RID
		/// service to be replaced after the context exists.
		/// </summary>
		IRidService RidService { get; set; }

		/// <summary>
		/// DownloadTimestamp here and GetDownloadTimestamp below are both declared, and the
		/// interface itself does not tie their values together.
		/// </summary>
		IWorkingContext WorkingContext { get; }

		DateTime DownloadTimestamp { get; }

		IConfiguredTypesComparer ConfiguredTypesComparer { get; }

		IOfflineModel OfflineModel { get; }

		bool IsGlobalCheckSumValid();

		void SetActionForDownloadItem(OnlineRid onlineRid);

		/// <summary>
		/// Offline culture ids come back as ushort values rather than CultureInfo objects.
		/// </summary>
		ushort[] GetOfflineCultureIDs();

		(IDataAccessResult result, IEnumerable<IObjectDescription> objectDescriptions) GetAllOnlineEvents();

		/// <summary>
		/// This lookup and the next four are keyed by an area name given as a string; the
		/// byte-array results are returned as raw bytes.
		/// </summary>
		byte[] GetInterfaceDescriptionForArea(string area);

		byte[] GetLineCommentIfrForArea(string area);

		IList GetTagListForDownload(string area);

		/// <summary>
		/// The type info object is named by string, and its member count comes back as an int.
		/// </summary>
		int GetMemberCountOfTypeInfoObject(string typeInfoName);

		ulong GetTimestampForArea(string area);

		byte[] GetIdentES(ICoreObject coreObj);

		/// <summary>
		/// Unlike the area lookups, the constant list is selected by a controller target core
		/// object.
		/// </summary>
		IList GetConstantListForDownload(ICoreObject controllerTarget);

		(IDataAccessResult result, string serialNumber) GetSerialNumber(BindingMode copyProtectionMode, IGeneralBindingData bindingData);

		DateTime GetDownloadTimestamp();

		byte[] GetPlcContent();

		/// <summary>
		/// Type info bytes are taken from an IIECPLObject.
		/// </summary>
		byte[] GetTypeInfo(IIECPLObject iecplObject);

		(IDataAccessResult result, IAsDataMapper asObject) EnsureExistsAndGetMaxCycleTimeError();

		(IDataAccessResult result, IASObjectSimpleWriter simpleWriter) EnsureExistsAndGetMaxCycleTimeErrorWriter();

		(IDataAccessResult result, IReadOnlyDictionary<uint, byte[]> sources) GetAllDocumentsForDownload(IEsSourceInfoWriter writer);

		/// <summary>
		/// CreateMappingTable takes no arguments and returns the table as a byte array.
		/// </summary>
		byte[] CreateMappingTable();
	}
}
