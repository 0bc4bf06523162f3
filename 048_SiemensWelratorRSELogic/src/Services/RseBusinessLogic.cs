/*
 * Generates, deletes and checks the RSE diagnostic blocks of a controller, and is loaded as a DLC
 * bound to a working context. Attach stores the context, PostAttach builds the RseServiceProvider
 * and subscribes to project events, and Dispose undoes both; the lazily cached services come from
 * that provider or from the context, so PostAttach must run before any public operation. Generate
 * picks a path by CPU kind and firmware: CPUs accepted by CompileLogic.IsS71500CPU or
 * IsS71200G2CPU only get the TADB created or deleted, and all others go through GenerateClassic, a
 * chain of steps each gated on the previous one's success. CheckForNeedCompile stops at the first
 * check that reports a change, and Delete removes OB calls, blocks and alarms in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.AlarmServices.Helper;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Textlist;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Rse.Logic.Services
{
	public class RseBusinessLogic : IRseBusinessLogic, IDlc, IServiceProvider, IDisposable
	{
		/// <summary>
		/// Pairs a block number with its name, the form that DeleteRSECallOutOfOB needs to identify
		/// the FB and the DB of a call.
		/// </summary>
		private class RseBlockIdentData
		{
			public int m_iBlockNumber;

			public string m_sBlockName;

			public RseBlockIdentData(int iBlockNumber, string sBlockName)
			{
				m_iBlockNumber = iBlockNumber;
				m_sBlockName = sBlockName;
			}
		}

		private IRseBlockService m_RseBlockService;

		private IBusinessLogicOBConfiguration m_BusinessLogicOBConfiguration;

		private IRseAlarmService m_RseAlarmService;

		private IHwcnChangeObserver m_HwcnChangeObserver;

		private bool m_IsDisposed;

		private RseServiceProvider ServiceProvider { get; set; }

		private ICultureManager CultureManager { get; set; }

		private IPrimaryProjectManager ProjectManager { get; set; }

		/// <summary>
		/// Resolved from ServiceProvider on first access and cached, so it needs PostAttach to have
		/// run; Dispose disposes and clears the cached instance.
		/// </summary>
		private IRseBlockService RseBlockService
		{
			get
			{
				if (m_RseBlockService == null)
				{
					m_RseBlockService = ServiceProvider.GetService<IRseBlockService>();
				}
				return m_RseBlockService;
			}
		}

		private IBusinessLogicOBConfiguration BusinessLogicOBConfiguration
		{
			get
			{
				if (m_BusinessLogicOBConfiguration == null)
				{
					m_BusinessLogicOBConfiguration = ServiceProvider.GetService<IBusinessLogicOBConfiguration>();
				}
				return m_BusinessLogicOBConfiguration;
			}
		}

		/// <summary>
		/// Loaded by type name through DlcManagerHelper on first use;
		/// throwExceptionWhenNothingIsFound makes a missing observer raise an exception instead of
		/// caching null.
		/// </summary>
		private IHwcnChangeObserver HwcnChangeObserver
		{
			get
			{
				if (m_HwcnChangeObserver == null)
				{
					m_HwcnChangeObserver = DlcManagerHelper.LoadByName<IHwcnChangeObserver>(WorkingContext, "Siemens.Simatic.HwConfiguration.Basics.Services.ChangeObserver.HwcnChangeObserver", throwExceptionWhenNothingIsFound: true);
				}
				return m_HwcnChangeObserver;
			}
		}

		private IRseAlarmService RseAlarmService
		{
			get
			{
				if (m_RseAlarmService == null)
				{
					m_RseAlarmService = ServiceProvider.GetService<IRseAlarmService>();
				}
				return m_RseAlarmService;
			}
		}

		/// <summary>
		/// Runs the interface configuration setup for each new instance, including the clones made
		/// by Clone.
		/// </summary>
		public RseBusinessLogic()
		{
			InstancesForInterfaces.SetConfigurationInformation();
		}

		public IWorkingContext WorkingContext { get; private set; }

		public string ClassName => GetType().FullName;

		/// <summary>
		/// Only stores the context; the service provider and the event subscriptions wait for
		/// PostAttach, which needs WorkingContext to be set.
		/// </summary>
		public bool Attach(IWorkingContext workingContext)
		{
			WorkingContext = workingContext;
			return true;
		}

		public void PostAttach()
		{
			// Every lazily cached service and GetService depend on this provider, so nothing that
			// uses a service may run before this line.
			ServiceProvider = new RseServiceProvider(WorkingContext, this);
			RegisterProjectManagerEvents();
		}

		public void PreDetach()
		{
		}

		/// <summary>
		/// The clone is attached but not post-attached, so its ServiceProvider stays null until the
		/// caller runs PostAttach on it.
		/// </summary>
		public IDlc Clone(IWorkingContext workingContext)
		{
			RseBusinessLogic rseBusinessLogic = new RseBusinessLogic();
			((IDlc)rseBusinessLogic).Attach(workingContext);
			return rseBusinessLogic;
		}

		public PreDetachResults CanUnload => PreDetachResults.Detach;

		public void Detach()
		{
			Dispose();
		}

		/// <summary>
		/// A non-null CultureManager doubles as the "already subscribed" flag, so repeated
		/// project-open events subscribe only once, and nothing is subscribed after disposal.
		/// </summary>
		private void RegisterCultureAddedEvent()
		{
			if (!m_IsDisposed && CultureManager == null)
			{
				CultureManager = (ServiceProvider.RseSettings.GetCultureManager());
				CultureManager.GetService<ICultureManagerWriteEvents>().CultureAddedEvent += OnCultureAdded;
			}
		}

		private void UnregisterCultureAddedEvent()
		{
			if (CultureManager != null)
			{
				CultureManager.GetService<ICultureManagerWriteEvents>().CultureAddedEvent -= OnCultureAdded;
				CultureManager = null;
			}
		}

		/// <summary>
		/// The culture manager is taken from the settings of the open project, so the subscription
		/// is made per project here and dropped again on close.
		/// </summary>
		private void OnProjectOpened(object sender, TiaProjectEventArgs e)
		{
			RegisterCultureAddedEvent();
		}

		/// <summary>
		/// Keeps the project manager subscription, so the next opened project subscribes again.
		/// </summary>
		private void OnProjectClosing(object sender, EventArgs e)
		{
			UnregisterCultureAddedEvent();
		}

		/// <summary>
		/// Is called when a new culture is added to the project.
		/// </summary>
		private void OnCultureAdded(object sender, CultureEventArgs args)
		{
			// A new project language changes the texts that generation writes, so every device is
			// marked dirty to force the next download check to see it.
			ServiceProvider.RseDownloadCleanChecker.SetAllDevicesToDirty();
		}

		/// <summary>
		/// Guarded like RegisterCultureAddedEvent: ProjectManager non-null means the handlers are
		/// attached, which keeps them from being added twice.
		/// </summary>
		private void RegisterProjectManagerEvents()
		{
			if (!m_IsDisposed && ProjectManager == null)
			{
				ProjectManager = ServiceProvider.ProjectManager;
				ProjectManager.ProjectOpened += OnProjectOpened;
				ProjectManager.ProjectClosed += OnProjectClosing;
			}
		}

		/// <summary>
		/// Removes both handlers before clearing the field so that the project manager no longer
		/// holds a reference to this instance.
		/// </summary>
		private void UnregisterProjectManagerEvents()
		{
			if (ProjectManager != null)
			{
				ProjectManager.ProjectClosed -= OnProjectClosing;
				ProjectManager.ProjectOpened -= OnProjectOpened;
				ProjectManager = null;
			}
		}

		/// <summary>
		/// Returns false for a null object instead of throwing.
		/// </summary>
		private bool Is1200G2CPU(IRSECoreObject plcCoreObject)
		{
			bool result = false;
			if (plcCoreObject != null)
			{
				result = plcCoreObject.Is1200G2erCPU;
			}
			return result;
		}

		private bool Is1500CPU(IRSECoreObject plcCoreObject)
		{
			bool result = false;
			if (plcCoreObject != null)
			{
				result = plcCoreObject.Is1500erCPU;
			}
			return result;
		}

		/// <summary>
		/// A null object yields "V1.0", which GetMainFwVersionNumber reads as main version 1.
		/// </summary>
		private static string GetFwVersion(IRSECoreObject coreObject)
		{
			string result = "V1.0";
			if (coreObject != null)
			{
				result = coreObject.FwVersion;
			}
			return result;
		}

		/// <summary>
		/// Collects the decimal digits that appear before the first '.', skipping any other
		/// character, and returns 0 for null or empty input. Example: "V2.8" skips 'V', takes '2',
		/// stops at '.', and yields 2; "V10.1" yields 10; "V" yields 0.
		/// </summary>
		private static int GetMainFwVersionNumber(string sFwVersion)
		{
			int mainVersion = 0;
			if (!string.IsNullOrEmpty(sFwVersion))
			{
				int length = sFwVersion.Length;
				for (int i = 0; i < length; i++)
				{
					char c = sFwVersion[i];
					if (c >= '0' && c <= '9')
					{
						// 48 is the character code of '0', so this turns the digit character into
						// its value.
						int digit = c - 48;
						mainVersion = mainVersion * 10 + digit;
						continue;
					}
					if (c == '.')
					{
						break;
					}
				}
			}
			return mainVersion;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502: AvoidExcessiveComplexity")]
		public bool Generate(IRSECoreObject cpuObject, IRseInstanceData instanceData, IProgressWrapper progressWrapper, IFeedbackLog compileOutputLog, out CompileReturnValue compileResult)
		{
			if (instanceData == null)
			{
				throw new ArgumentNullException("instanceData");
			}
			if (progressWrapper == null)
			{
				throw new ArgumentNullException("progressWrapper");
			}
			if (compileOutputLog == null)
			{
				throw new ArgumentNullException("compileOutputLog");
			}
			// Preset so that an exception thrown before the final assignment leaves the out value
			// at eCompileExeption.
			compileResult = CompileReturnValue.eCompileExeption;
			bool result = false;
			bool succeeded = true;
			CompileReturnValue compileReturnValue = default(CompileReturnValue);
			// Resets the PROFINET and PROFIBUS DB fields on the shared settings proxy before any
			// branch runs.
			IRseSettingsProxy settingsProxy = GetSettingsProxy(instanceData);
			// Progress starts here for every CPU kind, so GenerateClassic relies on this call
			// having been made before it updates progress.
			progressWrapper.StartProgress(compileOutputLog.Parent);
			// The OB list is filtered for all CPU kinds, not only for the classic path.
			InitSettingsProxy(instanceData, settingsProxy);
			bool isS71500Cpu = CompileLogic.IsS71500CPU(cpuObject);
			result = CompileLogic.IsS71200G2CPU(cpuObject);
			// Example: firmware "V2.1" gives 2, so the 1500 branch creates or deletes the TADB;
			// "V1.8" gives 1, and the branch only reports eCompileOK without touching any block.
			int mainFwVersionNumber = GetMainFwVersionNumber(GetFwVersion(cpuObject));
			// The 1500 check comes first, so a CPU matched by both checks takes the firmware-gated
			// branch.
			if (isS71500Cpu)
			{
				if (mainFwVersionNumber >= 2)
				{
					if (settingsProxy.UseDiagnosticStatusDB)
					{
						RseBlockService.GenerateTADB(WorkingContext, cpuObject, instanceData, compileOutputLog);
					}
					else
					{
						RseBlockService.DeleteTADB(WorkingContext, cpuObject, settingsProxy, compileOutputLog);
					}
				}
				compileReturnValue = CompileReturnValue.eCompileOK;
				succeeded = true;
			}
			else if (result)
			{
				// Unlike the 1500 branch, this one does not look at the firmware version.
				if (settingsProxy.UseDiagnosticStatusDB)
				{
					RseBlockService.GenerateTADB(WorkingContext, cpuObject, instanceData, compileOutputLog);
				}
				else
				{
					RseBlockService.DeleteTADB(WorkingContext, cpuObject, settingsProxy, compileOutputLog);
				}
				compileReturnValue = CompileReturnValue.eCompileOK;
				succeeded = true;
			}
			else
			{
				// Only this path deletes and regenerates the RSE blocks, alarms and OB calls.
				succeeded = GenerateClassic(settingsProxy, cpuObject, instanceData, progressWrapper, compileOutputLog, out compileReturnValue);
			}
			compileResult = compileReturnValue;
			return succeeded;
		}

		public bool GenerateClassic(IRseSettingsProxy settingsProxy, IRSECoreObject cpuObject, IRseInstanceData instanceData, IProgressWrapper progressWrapper, IFeedbackLog compileOutputLog, out CompileReturnValue compileResult)
		{
			if (cpuObject == null)
			{
				throw new ArgumentNullException("cpuObject");
			}
			if (instanceData == null)
			{
				throw new ArgumentNullException("instanceData");
			}
			if (progressWrapper == null)
			{
				throw new ArgumentNullException("progressWrapper");
			}
			if (compileOutputLog == null)
			{
				throw new ArgumentNullException("compileOutputLog");
			}
			if (settingsProxy == null)
			{
				throw new ArgumentNullException("settingsProxy");
			}
			bool canceled = false;
			bool success = true;
			// Stays eCompileError unless CheckRseConfiguration runs and overwrites it, so an early
			// failure reports an error.
			CompileReturnValue compileReturnValue = CompileReturnValue.eCompileError;
			IRSEIecplFacade iRSEIecplFacade = instanceData;
			// Clean-up comes first: RSE calls are removed from the OBs, then the old blocks are
			// deleted, before the configuration is checked against the current OBs.
			DeleteRseCallsfromOBs(cpuObject, instanceData);
			DeleteRSEBlocks(iRSEIecplFacade, settingsProxy, cpuObject);
			// Runs after the deletion in DeleteRSEBlocks and before
			// UpdatedOBConfigurationDataBasedOnExistingOBs, which reads the OBs that remain.
			RseBlockService.SetDB127SchonVorhanden(iRSEIecplFacade, cpuObject, settingsProxy);
			UpdatedOBConfigurationDataBasedOnExistingOBs(instanceData);
			// Each step runs only while every earlier step succeeded (success) and canceled is false.
			if (!canceled && success)
			{
				progressWrapper.UpdateProgress("MsgCheckRseConfigurationData");
				success = CheckRseConfiguration(instanceData, compileOutputLog, out compileReturnValue);
			}
			if (!canceled && success)
			{
				success = BusinessLogicOBConfiguration.NotExistNotSupportedBrivobexOBsAfterUpload(cpuObject, settingsProxy, compileOutputLog);
			}
			// CreateStation can set success to false through its ref parameter, and it returns
			// null when it is skipped; the later steps use station only while success still holds.
			IStation station = CreateStation(instanceData, compileOutputLog, ref success, canceled);
			GenerateAWLCodeReturnValue generateAWLCodeReturnValue = default(GenerateAWLCodeReturnValue);
			if (!canceled && success)
			{
				progressWrapper.UpdateProgress("MsgGenerateAWLCode");
				success = GenerateAwlSource(station, instanceData.SettingsProxy, out generateAWLCodeReturnValue, compileOutputLog, progressWrapper);
			}
			// IsBlockGenerationNecessary always returns true, so this block always runs.
			if (IsBlockGenerationNecessary())
			{
				if (!canceled && success)
				{
					progressWrapper.UpdateProgress("MsgCreateAlarms");
					// Alarms are written before the blocks are generated and before the calls are
					// inserted into the OBs.
					station.AlarmManager.WriteAlarms();
				}
				if (!canceled && success)
				{
					progressWrapper.UpdateProgress("MsgGenerateBlock");
					success = CreateOBsAndDiagnosticBlocks(instanceData, generateAWLCodeReturnValue, compileOutputLog);
				}
				if (!canceled && success)
				{
					progressWrapper.UpdateProgress("MsgInsertRSECallsInOBs");
					try
					{
						success = BusinessLogicOBConfiguration.InsertRSECallInObs(iRSEIecplFacade, instanceData.CpuCoreObject, instanceData.SettingsProxy, compileOutputLog);
					}
					catch (RseException ex)
					{
						success = false;
						RseHelper.Assert(condition: false, ex.Message);
					}
				}
				else
				{
					RseBlockService.DeleteRseBlocks(cpuObject);
				}
			}
			progressWrapper.EndProgressFeedback(canceled, success);
			// Comments saved by DeleteRseCallsfromOBs for the OB calls are cleared here, after the
			// calls have been inserted again.
			settingsProxy.ListMultiLanguageComment.Clear();
			compileResult = compileReturnValue;
			return success && !canceled;
		}

		/// <summary>
		/// Builds an RseAlarmManager for the CPU with the alarm categories that
		/// RseAlarmTemplateService supports for this instance, attaches it to this context, and
		/// lets the instance data build the station with it.
		/// </summary>
		private IStation CreateStation(IRseInstanceData instanceData, IFeedbackLog compileOutputLog, ref bool success, bool canceled)
		{
			RseAlarmManager rseAlarmManager = null;
			IStation result = null;
			if (!canceled && success)
			{
				rseAlarmManager = new RseAlarmManager((Siemens.Automation.ObjectFrame.ICoreObject)instanceData.CpuCoreObject.TheObject, instanceData, instanceData.SettingsProxy, RseAlarmTemplateService.GetSupportedAlarmCategories(instanceData));
				rseAlarmManager.Attach(WorkingContext);
				result = instanceData.CreateStation(rseAlarmManager, compileOutputLog, out success);
			}
			return result;
		}

		/// <summary>
		/// Does nothing when the instance data offers no IOBConfigurationService.
		/// </summary>
		private static void UpdatedOBConfigurationDataBasedOnExistingOBs(IRseInstanceData instanceData)
		{
			if (instanceData.TryGetService<IOBConfigurationService>(out var service))
			{
				service.UpdatedOBConfigurationDataBasedOnExistingOBs(instanceData);
			}
		}

		/// <summary>
		/// With the diagnostic status DB, only the know-how RSE blocks are deleted and DB127 is
		/// recompiled if it is out of date; otherwise all RSE blocks are deleted. The result is not
		/// used by GenerateClassic.
		/// </summary>
		private bool DeleteRSEBlocks(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy, IRSECoreObject cpuObject)
		{
			bool result = false;
			if (settingsProxy.UseDiagnosticStatusDB)
			{
				result = RseBlockService.DeleteKnowhowRseBlocks(rseIecplFacade, cpuObject);
				RseBlockService.SetHeaderNameAndCompileDB127IfExistAndOutOfDate(rseIecplFacade, cpuObject);
			}
			else
			{
				result = RseBlockService.DeleteRseBlocks(cpuObject);
			}
			return result;
		}

		/// <summary>
		/// Replaces the proxy's OB list with the filtered list from GetSettingsProxyOBsToCreate and
		/// clears the collected comments.
		/// </summary>
		private void InitSettingsProxy(IRseInstanceData instanceData, IRseSettingsProxy settingsProxy)
		{
			List<int> settingsProxyOBsToCreate = GetSettingsProxyOBsToCreate(settingsProxy, instanceData);
			settingsProxy.ReplaceOBsToCreate(settingsProxyOBsToCreate);
			settingsProxy.ListMultiLanguageComment.Clear();
		}

		/// <summary>
		/// These are the reset values that AreRseCallsInOBsClean compares against: false, -1 and an
		/// empty name for both PN and PB.
		/// </summary>
		private static IRseSettingsProxy GetSettingsProxy(IRseInstanceData instanceData)
		{
			IRseSettingsProxy settingsProxy = instanceData.SettingsProxy;
			settingsProxy.ProfiNetIODB = false;
			settingsProxy.PNBlockNumber = -1;
			settingsProxy.PNBlockName = "";
			settingsProxy.ProfibusDPDB = false;
			settingsProxy.PBBlockNumber = -1;
			settingsProxy.PBBlockName = "";
			return settingsProxy;
		}

		/// <summary>
		/// For 1500 CPUs this returns false without running any check. Any exception raised by a
		/// check is asserted and turned into false, including the one thrown when the change
		/// observer cannot be loaded.
		/// </summary>
		public bool CheckForNeedCompile(ICoreObject cpuCoreObject, IRseInstanceData instanceData)
		{
			if (cpuCoreObject == null)
			{
				throw new ArgumentNullException("cpuCoreObject");
			}
			if (instanceData == null)
			{
				throw new ArgumentNullException("instanceData");
			}
			bool needsCompile = false;
			// Wraps the core object so that the checks below can use the IRSECoreObject members.
			RSECoreObject rSECoreObject = new RSECoreObject(cpuCoreObject);
			try
			{
				if (!rSECoreObject.Is1500erCPU)
				{
					// A device that the hardware change observer does not report as clean needs a
					// compile; the later checks run only while no earlier one has found a reason.
					needsCompile = IsHwcnChangeObserverClean(rSECoreObject);
					if (!needsCompile)
					{
						needsCompile = IsSettingsProxyChanged(instanceData);
					}
					if (!needsCompile)
					{
						needsCompile = AreRseCallsInOBsClean(rSECoreObject, instanceData);
					}
				}
				return needsCompile;
			}
			catch (Exception ex)
			{
				RseHelper.Assert(condition: false, ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns true when the instance data is inconsistent, the proxy is missing, generation
		/// has never run, or the proxy is modified.
		/// </summary>
		private bool IsSettingsProxyChanged(IRseInstanceData instanceData)
		{
			bool changed = false;
			IRseSettingsProxy iRseSettingsProxy = null;
			if (instanceData != null)
			{
				iRseSettingsProxy = instanceData.SettingsProxy;
				if (!instanceData.IsDataConsistent())
				{
					changed = true;
				}
			}
			if (!changed && iRseSettingsProxy == null)
			{
				changed = true;
			}
			if (!changed && !iRseSettingsProxy.WasAllreadyGenerated || iRseSettingsProxy.IsModified)
			{
				changed = true;
			}
			return changed;
		}

		/// <summary>
		/// Returns true when the owning device is not clean, meaning a compile is needed. A target
		/// is walked up through GetParent until a DeviceData object is reached.
		/// </summary>
		private bool IsHwcnChangeObserverClean(IRSECoreObject targetOrDevice)
		{
			bool result = false;
			if (targetOrDevice == null)
			{
				throw new ArgumentNullException("targetOrDevice");
			}
			// Precondition: only a controller target or a device is accepted, because the parent
			// walk below must end at a device.
			if (!targetOrDevice.IsTypeOf(typeof(ControllerTargetData)) && !targetOrDevice.IsTypeOf(typeof(DeviceData)))
			{
				throw new ArgumentException("CoreObject is neither target nor device", "targetOrDevice");
			}
			while (!targetOrDevice.IsTypeOf(typeof(DeviceData)))
			{
				targetOrDevice = targetOrDevice.GetParent();
			}
			if (!targetOrDevice.IsClean(HwcnChangeObserver))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Checks in order and stops at the first hit: PN/PB fields not at their GetSettingsProxy
		/// reset values, the OB configuration service, the RSE configuration, and the alarms.
		/// </summary>
		private bool AreRseCallsInOBsClean(IRSECoreObject cpuObject, IRseInstanceData instanceData)
		{
			if (cpuObject == null)
			{
				throw new ArgumentNullException("cpuObject");
			}
			if (instanceData == null)
			{
				throw new ArgumentNullException("instanceData");
			}
			bool needsCompile = false;
			IRseSettingsProxy settingsProxy = instanceData.SettingsProxy;
			if (settingsProxy.ProfiNetIODB || settingsProxy.PNBlockNumber != -1 || !string.IsNullOrEmpty(settingsProxy.PNBlockName) || settingsProxy.ProfibusDPDB || settingsProxy.PBBlockNumber != -1 || !string.IsNullOrEmpty(settingsProxy.PBBlockName))
			{
				needsCompile = true;
			}
			if (!needsCompile)
			{
				List<int> settingsProxyOBsToCreate = GetSettingsProxyOBsToCreate(settingsProxy, instanceData);
				if (instanceData.TryGetService<IOBConfigurationService>(out var service))
				{
					needsCompile = service.CheckForNeedCompile(instanceData, settingsProxyOBsToCreate);
				}
				else
				{
					// Without an OB configuration service the state cannot be compared, so a
					// compile is requested.
					needsCompile = true;
				}
			}
			if (!needsCompile)
			{
				CompileReturnValue compileResult = CompileReturnValue.eCompileOK;
				// A null log is passed, so the configuration is checked without writing any
				// message; an invalid configuration means a compile is needed.
				needsCompile = !CheckRseConfiguration(instanceData, null, out compileResult);
			}
			if (!needsCompile)
			{
				needsCompile = CheckRseAlarmsForNeedCompile(cpuObject, settingsProxy.EnableRse);
			}
			return needsCompile;
		}

		/// <summary>
		/// Returns true when the RSE setting and the presence of system diagnostic alarms disagree:
		/// enabled with no alarms gives true, disabled with alarms gives true, and the two matching
		/// cases give false.
		/// </summary>
		private bool CheckRseAlarmsForNeedCompile(IRSECoreObject cpuCoreObject, bool isEnableRseChecked)
		{
			if (cpuCoreObject == null)
			{
				throw new ArgumentNullException("cpuCoreObject");
			}
			bool hasAlarms = false;
			new List<int>();
			if (RseAlarmService != null)
			{
				ICoreObjectCollection allSysDiagAlarms = RseAlarmService.GetAllSysDiagAlarms((Siemens.Automation.ObjectFrame.ICoreObject)cpuCoreObject.TheObject);
				if (allSysDiagAlarms != null && allSysDiagAlarms.Count > 0)
				{
					hasAlarms = true;
				}
			}
			if (!isEnableRseChecked || hasAlarms)
			{
				if (!isEnableRseChecked)
				{
					return hasAlarms;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Keeps the requested OBs that the PLC supports, except 80 to 86, then adds every
		/// supported OB in 81 to 83 and 85 to 86. Example: requested {1, 82, 121}, supported {1,
		/// 82, 83, 86} gives {1, 82, 83, 86}: 82 is dropped from the request but added back from
		/// the supported list, and 121 is dropped.
		/// </summary>
		internal static List<int> GetSettingsProxyOBsToCreate(IRseSettingsProxy settingsProxy, IRseInstanceData instanceData)
		{
			List<int> obNumbersToCreate = new List<int>();
			if (settingsProxy != null && instanceData != null)
			{
				List<int> oBsToCreate = settingsProxy.OBsToCreate;
				IList<int> iList = instanceData.ReadPlcSupportedObNumbers();
				foreach (int item in oBsToCreate)
				{
					if (iList.Contains(item) && (item < 80 || item > 86))
					{
						obNumbersToCreate.Add(item);
					}
				}
				foreach (int item2 in iList)
				{
					if ((item2 >= 81 && item2 <= 83) || (item2 >= 85 && item2 <= 86))
					{
						obNumbersToCreate.Add(item2);
					}
				}
			}
			return obNumbersToCreate;
		}

		/// <summary>
		/// Tries every FB × DB combination against every BRIVOBEX OB that still has an RSE call. OBs not
		/// supported after upload are skipped. Returns true if at least one call was removed. An
		/// empty FB or DB list removes nothing.
		/// </summary>
		private static bool DeleteRseCallsfromOBs(IRSECoreObject cpuObject, IRseInstanceData instanceData)
		{
			IRSEIecplFacade iRSEIecplFacade = instanceData;
			bool result = false;
			if (cpuObject != null && instanceData.TryGetService<IBlockService>(out var blockService) && instanceData.TryGetService<IRSECallServiceProvider>(out var rseCallService))
			{
				IList blocks = cpuObject.GetBlocksByTypeAndLanguage(blockService, RseBlockClassType.eRSEOBType, ProgrammingLanguage.Brivobex);
				if (blocks != null && blocks.Count > 0)
				{
					List<RseBlockIdentData> listFBBlockIdentData = new List<RseBlockIdentData>();
					List<RseBlockIdentData> listDBBlockIdentData = new List<RseBlockIdentData>();
					GetExistingRSEFBDBidentData(blockService, cpuObject, listFBBlockIdentData, listDBBlockIdentData);
					foreach (RseBlockIdentData fbBlock in listFBBlockIdentData)
					{
						foreach (RseBlockIdentData dbBlock in listDBBlockIdentData)
						{
							foreach (IRSECoreObject ob in blocks)
							{
								// An OB without its IECPL business logic object aborts the whole
								// deletion with an RseException.
								IBlock obBlock = ob.GetBusinessLogicBlock(iRSEIecplFacade) ?? throw new RseException("Can not get the IECPL businesslogic object of the block.");
								int obNumber = ((IIECPLObject)obBlock).Number;
								// Skipped OBs are checked again for each FB and DB pair, because
								// the loops nest the OBs innermost.
								if (IsNotSupportedAfterUpload(obBlock) || !rseCallService.ExistsRSECallInOB(obNumber, cpuObject))
								{
									continue;
								}
								bool isRemoved = rseCallService.DeleteRSECallOutOfOB(iRSEIecplFacade, obNumber, fbBlock.m_iBlockNumber, fbBlock.m_sBlockName, dbBlock.m_iBlockNumber, dbBlock.m_sBlockName, cpuObject, out ICoreText multiCommentsDefault, out IDictionary<CultureInfo, string> multiCommentsUser);
								// Comments returned by the deletion are stored in the settings
								// proxy under the OB number, even when no call was removed.
								if (multiCommentsDefault != null || multiCommentsUser.Count > 0)
								{
									RseCallServiceProvider.SaveRSECallComment(obNumber, multiCommentsDefault, multiCommentsUser, instanceData.SettingsProxy);
								}
								if (isRemoved)
								{
									result = true;
								}
							}
						}
					}
				}
			}
			return result;
		}

		private static bool IsNotSupportedAfterUpload(IBlock block)
		{
			return new RSECoreObject(((IBusinessLogicObject)block).CoreObject).IsNotSupportedAfterUpload();
		}

		/// <summary>
		/// Fills the two lists passed in: each RSE FB with its name, or "RSE_FB" when the name is
		/// null, and only the RSE DBs whose subtype equals "DB.RSE49" under invariant comparison.
		/// </summary>
		private static void GetExistingRSEFBDBidentData(IBlockService blockService, IRSECoreObject cpuObject, List<RseBlockIdentData> listFBBlockIdentData, List<RseBlockIdentData> listDBBlockIdentData)
		{
			string fbName = "RSE_FB";
			string dbName = "RSE_DB";
			IRSECoreObject[] rseBlocks = cpuObject?.GetBlocksByTypeAndLanguage(blockService, RseBlockClassType.eRSEFBType, ProgrammingLanguage.DontCare);
			if (rseBlocks != null)
			{
				foreach (IRSECoreObject iRSECoreObject in rseBlocks)
				{
					if (iRSECoreObject != null)
					{
						fbName = iRSECoreObject.ICoreAttributesName ?? "RSE_FB";
						RseBlockIdentData item = new RseBlockIdentData(iRSECoreObject.BlockNumber, fbName);
						listFBBlockIdentData.Add(item);
					}
				}
			}
			rseBlocks = cpuObject?.GetBlocksByTypeAndLanguage(blockService, RseBlockClassType.eRSEDBType, ProgrammingLanguage.DontCare);
			if (rseBlocks != null)
			{
				foreach (IRSECoreObject iRSECoreObject2 in rseBlocks)
				{
					if (iRSECoreObject2 != null)
					{
						string subtype = iRSECoreObject2.Subtype;
						if (DnnModule.EqualWithInvariantCulture("DB.RSE49", subtype))
						{
							dbName = iRSECoreObject2.ICoreAttributesName;
							RseBlockIdentData item2 = new RseBlockIdentData(iRSECoreObject2.BlockNumber, dbName);
							listDBBlockIdentData.Add(item2);
						}
					}
				}
			}
		}

		[ExcludeFromCodeCoverage]
		private static bool IsBlockGenerationNecessary()
		{
			return true;
		}

		/// <summary>
		/// Each step runs only when nothing was canceled, and the progress update after it can set
		/// canceled and stop the following steps. The progress header is started once, before the
		/// first step that actually removed something.
		/// </summary>
		public bool Delete(IRSECoreObject cpuObject, IRseInstanceData instanceData, IProgressWrapper progressWrapper, IFeedbackLog compileOutputLog)
		{
			if (instanceData == null)
			{
				throw new ArgumentNullException("instanceData");
			}
			if (progressWrapper == null)
			{
				throw new ArgumentNullException("progressWrapper");
			}
			if (compileOutputLog == null)
			{
				throw new ArgumentNullException("compileOutputLog");
			}
			bool canceled = false;
			bool success = true;
			bool headerMessageShown = false;
			if (!canceled && success && BusinessLogicOBConfiguration.DeleteRseCallsfromOBs(instanceData, instanceData.CpuCoreObject, instanceData.SettingsProxy, compileOutputLog))
			{
				headerMessageShown = ShowHeaderIfNecessary(headerMessageShown, progressWrapper, compileOutputLog.Parent);
				canceled = progressWrapper.UpdateProgress("MsgDeletingRseCalls");
			}
			if (!canceled && success && RseBlockService.DeleteRseBlocks(instanceData.CpuCoreObject))
			{
				headerMessageShown = ShowHeaderIfNecessary(headerMessageShown, progressWrapper, compileOutputLog.Parent);
				canceled = progressWrapper.UpdateProgress("MsgDeletingRseBlocks");
			}
			if (!canceled && success && ServiceProvider.GetService<IRseAlarmService>().DeleteAllRseAlarms((Siemens.Automation.ObjectFrame.ICoreObject)instanceData.CpuCoreObject.TheObject))
			{
				headerMessageShown = ShowHeaderIfNecessary(headerMessageShown, progressWrapper, compileOutputLog.Parent);
				canceled = progressWrapper.UpdateProgress("MsgDeletingRseAlarms");
			}
			return success;
		}

		private bool CheckRseConfiguration(IRseInstanceData instanceData, IFeedbackLog compileOutputLog, out CompileReturnValue compileResult)
		{
			// Both checks always run; the configuration is valid only when the block numbers and
			// names are valid and CheckOBRules reports no eError.
			bool blockNumbersAndNamesValid = RseBlockService.ValidateRseBlockNumbersAndNames(instanceData, instanceData.SettingsProxy, instanceData.CpuCoreObject, out var faultySection);
			IErrorInfo iErrorInfo = BusinessLogicOBConfiguration.CheckOBRules(instanceData.CpuCoreObject, instanceData.SettingsProxy, instanceData.ReadPlcSupportedObNumbers(), ErrorState.eError);
			bool valid = blockNumbersAndNamesValid && iErrorInfo.ErrorState != ErrorState.eError;
			if (!valid)
			{
				// The log may be null, as CheckForNeedCompile passes it; faultySection comes from
				// the block validation.
				compileOutputLog?.LogGoto("MsgGenerationErr_ConfigurationInvalid", faultySection);
				compileResult = CompileReturnValue.eCompileError;
				return valid;
			}
			compileResult = CompileReturnValue.eCompileOK;
			return valid;
		}

		/// <summary>
		/// Runs the code generation through StlGenWorkerThreadRunner. Success needs ErrorCode 0 and
		/// generated code longer than 10 characters; a non-zero code is logged as a project-size
		/// error, and short or missing code as a missing source.
		/// </summary>
		private bool GenerateAwlSource(IStation station, IRseSettingsProxy rseSettings, out GenerateAWLCodeReturnValue generateAWLCodeReturnValue, IFeedbackLog compileOutputLog, IProgressWrapper progressWrapper)
		{
			Siemens.Automation.Rse.AwlCodeGeneration.InstancesForInterfaces.SetConfigurationInformation();
			IAWLCodeGeneration awlCodeGeneration = (IAWLCodeGeneration)InstanceFactory.CreateInstance(typeof(IAWLCodeGeneration));
			awlCodeGeneration.Init(this);
			StlGenWorkerThreadRunner stlGenWorkerThreadRunner = new StlGenWorkerThreadRunner(awlCodeGeneration, station, rseSettings, progressWrapper);
			generateAWLCodeReturnValue = stlGenWorkerThreadRunner.Generate();
			bool awlSourceGenerated = generateAWLCodeReturnValue.GeneratedAWLCode != null && generateAWLCodeReturnValue.GeneratedAWLCode.Length > 10;
			if (generateAWLCodeReturnValue.ErrorCode != 0)
			{
				compileOutputLog.LogGoto("MsgGenerationErr_ProjectSizeGreaterThanMaxDBSize", RseSection.No);
				awlSourceGenerated = false;
			}
			else if (!awlSourceGenerated)
			{
				compileOutputLog.LogGoto("MsgGenerationErr_NoAwlSource", RseSection.No);
			}
			return awlSourceGenerated;
		}

		private bool CreateOBsAndDiagnosticBlocks(IRseInstanceData instanceData, GenerateAWLCodeReturnValue generateAWLCodeReturnValue, IFeedbackLog compileOutputLog)
		{
			IRSECoreObject cpuCoreObject = instanceData.CpuCoreObject;
			bool obsGenerated = BusinessLogicOBConfiguration.GenerateOBs(cpuCoreObject, instanceData.SettingsProxy, compileOutputLog);
			// The non-short-circuit & makes block generation run even when OB generation failed;
			// the result is true only if both succeed.
			return obsGenerated & GenerateRseBlocksFromAwlSource(instanceData, generateAWLCodeReturnValue, compileOutputLog);
		}

		private bool GenerateRseBlocksFromAwlSource(IRseInstanceData instanceData, GenerateAWLCodeReturnValue generateAWLCodeReturnValue, IFeedbackLog compileOutputLog)
		{
			IBlockGeneration blockGeneration = (IBlockGeneration)InstanceFactory.CreateInstance(typeof(IBlockGeneration));
			bool blocksGenerated = blockGeneration.GenerateBlocks(instanceData, generateAWLCodeReturnValue.GeneratedAWLCode, generateAWLCodeReturnValue.UsedSharedDBNumbers, instanceData.SettingsProxy, compileOutputLog, ServiceProvider);
			if (!blocksGenerated)
			{
				// The failure message depends on whether blockGeneration reports a missing block.
				if (blockGeneration.BLPARSE1103BlockSFCW51doesnotexist())
				{
					compileOutputLog.LogGoto("Generation_CompilationFailedTrySoftwareCompile", RseSection.No);
				}
				else
				{
					compileOutputLog.LogGoto("Generation_CompilationFailed", RseSection.No);
				}
			}
			return blocksGenerated;
		}

		/// <summary>
		/// Starts the progress header on the first call and returns true from then on, so the
		/// caller passes the result back in to keep the header from starting twice.
		/// </summary>
		private static bool ShowHeaderIfNecessary(bool headerMessageShown, IProgressWrapper progressWrapper, IMessageCell parentCell)
		{
			if (!headerMessageShown)
			{
				progressWrapper.StartProgress(parentCell);
				headerMessageShown = true;
			}
			return headerMessageShown;
		}

		public object GetService(Type serviceType)
		{
			if (serviceType == null)
			{
				throw new ArgumentNullException("serviceType");
			}
			// Delegates to RseServiceProvider, which is null before PostAttach and after Dispose.
			return ServiceProvider.GetService(serviceType);
		}

		public void Dispose()
		{
			Dispose(userTriggered: true);
			GC.SuppressFinalize(this);
		}

		~RseBusinessLogic()
		{
			Dispose(userTriggered: false);
		}

		/// <summary>
		/// Only the explicit Dispose path unsubscribes events and disposes the services. On the
		/// finalizer path the assert fires and only the flag is set; the flag then stops any later
		/// Register call from subscribing again.
		/// </summary>
		protected virtual void Dispose(bool userTriggered)
		{
			if (!m_IsDisposed)
			{
				if (userTriggered)
				{
					UnregisterCultureAddedEvent();
					UnregisterProjectManagerEvents();
					m_RseBlockService?.Dispose();
					m_RseBlockService = null;
					ServiceProvider?.Dispose();
					ServiceProvider = null;
					WorkingContext = null;
				}
				RseHelper.Assert(userTriggered, "Missing call to Dispose. May result in unnecessary memory consumption!");
				m_IsDisposed = true;
			}
		}

		private string GetTextForGuiLanguage(string resoureId)
		{
			// Builds a MultiLanguageString from the resource id, the assembly file name without
			// extension and the resource base name, then renders it with the invariant culture.
			return new MultiLanguageString(resoureId, Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase), __res.General.ResourceManager.BaseName).ToString(CultureInfo.InvariantCulture);
		}
    }
}
