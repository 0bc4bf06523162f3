using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
	/// <summary>
	/// Represents the failsafe user data type container.
	/// </summary>
	internal class FailsafeUdtTable : IFailsafeUdtTable
	{
		/// <summary>
		/// Gets all user data types table in the offline project.
		/// </summary>
		public Dictionary<string, ICoreObject> OfflineUdtList { get; private set; } = new Dictionary<string, ICoreObject>();

		/// <summary>
		/// Gets all user data types table of the loaded online project.
		/// </summary>
		public Dictionary<string, ICoreObject> OnlineUdtList { get; private set; } = new Dictionary<string, ICoreObject>();

		/// <summary>
		/// Initializes a new instance of the <see cref="FailsafeUdtTable"/> class.
		/// </summary>
		/// <param name="workingContext">The working context.</param>
		/// <param name="failsafeObjectFactory">The failsafe object factory.</param>
		/// <exception cref="ArgumentNullException">
		/// workingContext
		/// or
		/// failsafeObjectFactory.
		/// </exception>
		public FailsafeUdtTable(IWorkingContext workingContext, IFailsafeObjectFactory failsafeObjectFactory)
		{
			WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
			FailsafeObjectFactory = failsafeObjectFactory ??
									throw new ArgumentNullException(nameof(failsafeObjectFactory));
		}

		/// <summary>
		/// Gets the f-consistency check state.
		/// </summary>
		public FailsafeConsistencyState FConsistencyState { get; private set; }

		/// <summary>
		/// Gets the table with all failsafe user data types.
		/// </summary>
		public IFailsafeUdtList AllUserDataTypes { get; private set; }

		/// <summary>
		/// Gets or sets the working context.
		/// </summary>
		private IWorkingContext WorkingContext { get; set; }

		/// <summary>
		/// Gets the object of controller.
		/// </summary>
		public ICoreObject ControllerTargetCore { get; private set; }

		private IClassifier m_Classifier;

		/// <summary>
		/// Gets the classifier.
		/// </summary>
		public IClassifier Classifier
		{
			get
			{
				if (m_Classifier == null && WorkingContext != null)
				{
					// The second argument to Load is passed as true here but omitted for the
					// consistency check service; the classifier is loaded once and then reused
					// until Init or Dispose clears it.
					m_Classifier = WorkingContext.DlcManager.Load(Dlcs.FailsafeClassifierService, true) as IClassifier;
				}

				return m_Classifier;
			}
		}

		/// <summary>
		/// Gets the failsafe object factory.
		/// </summary>
		public IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }

		/// <summary>
		/// Initializes the failsafe user data type table.
		/// </summary>
		/// <param name="controllerTarget">The controller target.</param>
		public void Init(ICoreObject controllerTarget)
		{
			// This overload always works offline; it wraps the target as an IUnspecificCpu, while
			// the other overload wraps it as an IProgrammableDevice.
			Init(FailsafeObjectFactory.Create<IUnspecificCpu>(controllerTarget), ConnectionState.Offline);
		}

		/// <summary>
		/// Initializes the failsafe user data type table depending on the specific ConnectionState.
		/// </summary>
		/// <param name="controllerTarget">The controller target.</param>
		/// <param name="connectionState">State of the connection.</param>
		public void Init(ICoreObject controllerTarget, ConnectionState connectionState)
		{
			Init(FailsafeObjectFactory.Create<IProgrammableDevice>(controllerTarget), connectionState);
		}

		/// <summary>
		/// Initializes the failsafe user data type table depending on the specific ConnectionState.
		/// </summary>
		/// <param name="programmableDevice">The programmable device.</param>
		/// <param name="connectionState">State of the connection.</param>
		private void Init(IProgrammableDevice programmableDevice, ConnectionState connectionState)
		{
			if (programmableDevice == null)
			{
				throw new ArgumentNullException(nameof(programmableDevice));
			}

			ControllerTargetCore = programmableDevice.ExtractEncapsulatedCoreObject();
			// Both lists are cleared so that a repeated Init starts empty; the online list is then
			// replaced as a whole, not filled in place.
			OfflineUdtList.Clear();
			OnlineUdtList.Clear();
			var offlineUdtFolder = programmableDevice.UserDataTypeFolder?.ExtractEncapsulatedCoreObject();
			// A life-list scope skips both the online folder lookup and the consistency check
			// below.
			bool startedFromLifeList = IecplUtilities.IsScopeLifeList(ControllerTargetCore);
			if (connectionState == ConnectionState.Online)
			{
				// When the state is not Online, OnlineUdtList stays the empty dictionary cleared
				// above.
				OnlineUdtList = GetOnlineUdts(offlineUdtFolder, startedFromLifeList);
			}

			if (startedFromLifeList == false)
			{
				var consistencyCheckService = WorkingContext.DlcManager.Load(Dlcs.ConsistencyCheckService) as IConsistencyCheckService;
				if (consistencyCheckService != null)
				{
					// FConsistencyState keeps its previous value when the service cannot be loaded
					// or the scope is a life list.
					FConsistencyState =
						consistencyCheckService.GetConsistencyStateCached(
							FailsafeObjectFactory.Create<IFCpu>(ControllerTargetCore));
				}
			}

			// Without an offline UDT folder, AllUserDataTypes is not rebuilt and keeps whatever an
			// earlier Init assigned, or stays null.
			if (offlineUdtFolder != null)
			{
				AllUserDataTypes = new FailsafeUdtList(connectionState, this, FailsafeObjectFactory);
				AllUserDataTypes.Init(offlineUdtFolder, null);
			}

			// The classifier is reset last, so the next Classifier read loads it again after
			// re-initialisation.
			m_Classifier = null;
		}
		
		/// <summary>
		/// Disposes the object and also the blocks in it.
		/// </summary>
		public void Dispose()
		{
			WorkingContext = null;
			ControllerTargetCore = null;

			if (AllUserDataTypes != null)
			{
				((FailsafeUdtList)AllUserDataTypes).ClearObject();
				AllUserDataTypes = null;
			}

			if (OnlineUdtList != null)
			{
				OnlineUdtList.Clear();
				OnlineUdtList = null;
			}

			if (OfflineUdtList != null)
			{
				OfflineUdtList.Clear();
				OfflineUdtList = null;
			}

			m_Classifier = null;
			FailsafeObjectFactory = null;
		}

		/// <summary>
		/// Gets the object name.
		/// </summary>
		/// <param name="coreObject">The core object.</param>
		public string GetObjectName(ICoreObject coreObject)
		{
			var attributes = coreObject?.GetCoreAttributes(false);

			if (attributes == null)
			{
				// A null object or one without core attributes gives an empty name rather than
				// throwing.
				return string.Empty;
			}

			return attributes.Name;
		}

		/// <summary>
		/// Gets the online UDT list.
		/// The UDTs are created transiently by the failsafe online service; its temporary connections are closed afterwards.
		/// </summary>
		/// <param name="offlineUdtFolder">The offline udt folder.</param>
		/// <param name="startedFromLifeList">if set to <c>true</c> [started from life list].</param>
		private Dictionary<string, ICoreObject> GetOnlineUdts(ICoreObject offlineUdtFolder, bool startedFromLifeList)
		{
			var result = new Dictionary<string, ICoreObject>();
			ICoreObject onlineUdtFolder = null;
			var fOnlineDlc = (IFOnlineDlc)WorkingContext.DlcManager.Load(Dlcs.FOnlineDlc, true);

			// For a life-list scope, onlineUdtFolder stays null and is passed on as null to
			// CreateAndGetTransientUdts.
			if (startedFromLifeList || TryGetOnlineUdtFolder(fOnlineDlc, offlineUdtFolder, out onlineUdtFolder))
			{
				IFailsafeOnlineService failsafeOnlineService = fOnlineDlc.GetOrCreateFailsafeOnlineService(ControllerTargetCore);

				if (failsafeOnlineService != null && failsafeOnlineService.IsAssociatedPlcOnline == true)
				{
					IEnumerable<ICoreObject> cores = failsafeOnlineService.CreateAndGetTransientUdts(onlineUdtFolder);
					// The temporary connections are closed right after the UDTs are created and
					// before the results are enumerated.
					failsafeOnlineService.CloseTemporaryConnections();
					foreach (ICoreObject core in cores)
					{
						// Dictionary.Add throws on a duplicate key, so two online UDTs with the
						// same name, or two nameless ones (both keyed by the empty string), raise
						// an exception.
						result.Add(GetObjectName(core), core);
					}
				}
			}

			return result;
		}

		private bool TryGetOnlineUdtFolder(IFOnlineDlc fOnlineDlc, ICoreObject offlineUdtFolder,
			out ICoreObject onlineUdtFolder)
		{
			onlineUdtFolder = null;
			if (fOnlineDlc != null && offlineUdtFolder != null)
			{
				// Returns false, leaving the result list empty, when either the online service or
				// the offline folder is missing.
				onlineUdtFolder = fOnlineDlc.GetOnlineObject(offlineUdtFolder);
			}

			return onlineUdtFolder != null;
		}
	}
}
