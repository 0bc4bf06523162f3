/*
 * Decides whether OPC devices under a central device are still up to date with respect to a last
 * compile time. IsClean walks the device items linked to the central device. It keeps those that
 * are OPC servers or whose subtype has the CP flag and that appear among the reference objects,
 * then compares timestamps against lastCompileTime. OPC servers are checked against their target
 * CPUs and data blocks, the alarms of PLCs reached over alarm-enabled S7 connections, and the
 * reference language; the CP case is checked against its linked controller. Any later timestamp
 * makes the device dirty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using GlobalHwCnBasics = Siemens.Welrator.HwConfiguration.Basics.Basics;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Connections.Block.Base;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OPCTags
{
  internal class OpcDeviceCleanChecker : DlcBase, ICleanChecker
  {
    #region const Attribtues
    /// <summary>
    /// Link name followed from the central device to enumerate its device items.
    /// </summary>
    private const string s_DeviceItems = "DeviceItems";
    /// <summary>
    /// CPU attribute read as that CPU's modification timestamp.
    /// </summary>
    private const string s_CpuModifiedtime = "ModifiedTime";
    #endregion

    #region IConnService
    /// <summary>
    /// Cached connection service; a null or non-IConnService load result leaves it null, so the
    /// load is retried on the next access.
    /// </summary>
    private IConnService m_ConnService = null;
    private IConnService ConnService
    {
      get
      {
        if (m_ConnService == null)
        {
          m_ConnService = WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Connections.Block.Base.ConnectionService") as IConnService;
        }
        return m_ConnService;
      }
    }
    #endregion
    public OpcDeviceCleanChecker() : base() { }

    #region IClean

    /// <summary>
    /// Returns false at the first dirty finding and true when no device item matches a reference
    /// object. For an OPC server, the checks run once per matching reference entry, so duplicate
    /// ids repeat them. For the CP case, the result is returned at once, so later device items are
    /// never examined. An item that is both runs the server checks first and then returns the CP
    /// result.
    /// </summary>
    bool ICleanChecker.IsClean(ICoreObject centralDevice, IEnumerable<ObjectId> referenceObjects, DateTime lastCompileTime)
    {
      // The facade is loaded on every call and used without a null check.
      IHwcnBasicsFacade hwcnBasicsFacade = WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
      GetLinkedObjectsFlags options = new GetLinkedObjectsFlags();

      foreach (ICoreObject coreObject in UtilityClass.GetLinkedObjectList(centralDevice, s_DeviceItems, options))
      {
        IConfigBase configBase = hwcnBasicsFacade.GetConfigObject(coreObject);

        bool isOpcServer = configBase.IsOpcServer();
        bool isOpcUa = Subtype.Get(configBase).CP;
        if (isOpcServer || isOpcUa)
        {
          ObjectId id = configBase.CoreObject.Id;
          foreach (ObjectId refObjId in referenceObjects)
          {
            if (refObjId == id && isOpcServer)
            {
              AttributeAccessCode attrAccessCode = new AttributeAccessCode();

              // The default 1u applies when the attribute cannot be read, so a missing setting
              // still triggers the connection check. A value of 0 skips the CPU and data block
              // check, but the alarm check below still runs.
              int storeSymbolsSetting = Convert.ToInt32(configBase.ConfigObject.AttributeAccess.GetAnyAttribute("PcOpcS7StoreSymbols", attrAccessCode, 1u));
              if (storeSymbolsSetting == 1 || storeSymbolsSetting == 2)
              {
                //Data about the assigned S7 connections relative to the OPC-Server is being checked as they could possibly have not compiled after
                //the last compilation of the OPC-Device.
                if (!IsOpcServerClean(configBase, lastCompileTime)) return false;
              }
              // The alarm check runs whatever the symbol storing setting is.
              if (!IsOpcServerCleanForAlarms(configBase, lastCompileTime))
                return false;
            }
            if (refObjId == id && isOpcUa)
            {
              return IsOpcUaClean(configBase, lastCompileTime);
            }
          }
        }
      }
      return true;
    }
    #endregion

    public override IDlc Clone(IWorkingContext workingContext)
    {
      return null;
    }

    /// <summary>
    /// Target CPUs come from UtilityClass.GetTargetCpus and are checked by the shared timestamp
    /// helper.
    /// </summary>
    private bool IsOpcServerClean(IConfigBase opcDevice, DateTime lastCompileTime)
    {
      IConfigObjectCollection targetCPUCollection = UtilityClass.GetTargetCpus(opcDevice);
      return CheckCpuModifiedTime(opcDevice, lastCompileTime, targetCPUCollection);
    }

    /// <summary>
    /// Checks each CPU's own ModifiedTime and then every data block that GetAllDataBlocksForPlc
    /// returns for that CPU and this device. Comparisons are strictly greater, so a timestamp equal
    /// to lastCompileTime counts as clean, and an empty collection yields true.
    /// </summary>
    private bool CheckCpuModifiedTime(IConfigBase opcDevice, DateTime lastCompileTime, IConfigObjectCollection cpuCollection)
    {
      foreach (IConfigObject CpuConfigObj in cpuCollection)
      {
        // When the attribute cannot be read, the default is the current UTC time, which normally
        // lies after lastCompileTime and so marks the device dirty. For example, compiled
        // yesterday with no attribute gives now > yesterday, which returns false.
        DateTime attrValue = CpuConfigObj.AttributeAccess.GetAnyAttribute(s_CpuModifiedtime, new AttributeAccessCode(), DateTime.UtcNow);
        if (attrValue > lastCompileTime)
          return false;
        foreach (IBLTag dataBlock in UtilityClass.GetAllDataBlocksForPlc(CpuConfigObj.ConfigObject.CoreObject, opcDevice))
        {
          if (dataBlock.ModifiedTime > lastCompileTime)
            return false;
        }
      }
      return true;
    }

    private bool IsOpcUaClean(IConfigBase opcUaDevice, DateTime lastCompileTime)
    {
      // The controller is reached through the Controller link and wrapped in a one-element
      // collection so the CPU timestamp helper can be reused.
      IConfigBase cpuConfigBase = opcUaDevice.LinkAccess.GetLinkedObject((int)ConfigNonProgrammableTargetData.Controller);
      IConfigObjectCollection cpuCollection = opcUaDevice.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
      cpuCollection.Add(cpuConfigBase);
      return CheckCpuModifiedTime(opcUaDevice, lastCompileTime, cpuCollection);
    }
    #region OPCServer alarm detection
    /// <summary>
    /// Collects alarms from every CPU reached over alarm-enabled S7 connections and fails on any
    /// related type alarm modified after lastCompileTime. The reference language is compared only
    /// when at least one alarm exists; with no alarms, the method returns true without that
    /// comparison.
    /// </summary>
    private bool IsOpcServerCleanForAlarms(IConfigBase opcDevice, DateTime lastCompileTime)
    {
      IList<IConfigBase> alarmAccessiblePLCTargets = new List<IConfigBase>();
      // The boolean result is ignored; only the filled list matters.
      GetAlarmAccessiblePLCTargets(opcDevice, alarmAccessiblePLCTargets);
      List<IAlarm> allAlarms = new List<IAlarm>();
      foreach (IConfigBase target in alarmAccessiblePLCTargets)
      {
        allAlarms.AddRange(GetAlarmsFromTarget(target));
      }
      if (allAlarms.Count > 0)
      {
        foreach (IAlarm alarm in allAlarms)
        {
          //Check the modified time of type alarms
          IInstanceSimpleControllerAlarm instanceAlarm = alarm as IInstanceSimpleControllerAlarm;
          // Instance alarms are dirty when their type alarm changed after the last compile.
          if (alarm is IInstanceSimpleControllerAlarm && instanceAlarm.TypeAlarm.ModifiedTime > lastCompileTime)
            return false;
          //Check the modified time of custom state alarms
          if (alarm.AlarmKind == AlarmKind.CustomState)
          {
            // For custom state alarms, the type-instance connector link is followed with
            // engineering and partitioning links filtered. The connector's parent container is
            // then turned into an alarm and its type alarm time is compared.
            ICoreObject instanceSc = alarm.CoreObject.GetLinkedObject("TypeInstanceConnectorFromInstance", GetLinkedObjectsFlags.FilterEngineeringLink | GetLinkedObjectsFlags.FilterPartitioningLink);
            if (instanceSc != null)
            {
              ICoreObject customStateAlarmsContainer = instanceSc.GetParent();
              IInstanceSimpleControllerAlarm customStateAlarmType = GetAlarmFromCoreObject(customStateAlarmsContainer) as IInstanceSimpleControllerAlarm;
              if (customStateAlarmType != null && customStateAlarmType.TypeAlarm.ModifiedTime > lastCompileTime)
                return false;
            }
          }
        }
        //Compare the last compiled OPC reference language with the compile reference language.
        AttributeAccessCode attrAccessCode = new AttributeAccessCode();
        // The stored value is compared only when the read succeeded, so a missing attribute never
        // marks the device dirty. For example, a stored LCID of 1031 against a current reference
        // culture of 1033 returns false.
        int lastReferenceLanguage = opcDevice.ConfigObject.AttributeAccess.GetAnyAttribute("LastCompiledOpcReferenceLanguage", attrAccessCode, 0);
        if (attrAccessCode.IsOkay && lastReferenceLanguage != GetReferenceLanguage(opcDevice))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Get the target PLCs that having S7 connections to the OPC server and used for alarm message configure.
    /// </summary>
    /// <param name="opcServer">The OPC server.</param>
    /// <param name="alarmAccessiblePLCTargets">The target PLCs that having S7 connections to the OPC server.</param>
    /// <returns>True: Get alarm accessibile target PLCs; False: Not found.</returns>
    private bool GetAlarmAccessiblePLCTargets(IConfigBase opcServer, IList<IConfigBase> alarmAccessiblePLCTargets)
    {
      IConfigObjectCollection s7ConnectionsWithAlarm = GetAlarmAccessibleS7ConnectionsFromOpcServer(opcServer);
      if (s7ConnectionsWithAlarm == null || s7ConnectionsWithAlarm.Count < 1)
        return false;
      int nCountS7Conn = s7ConnectionsWithAlarm.Count;
      for (int i = 0; i < nCountS7Conn; i++)
      {
        IConfigBase targetPlc = ConnService.ConnLinkModel.GetRemoteTarget(s7ConnectionsWithAlarm[i]);
        if (targetPlc != null && targetPlc.ConfigObject.IsCpu())
        {
          bool findTargetInList = false;
          for (int k = 0; k < alarmAccessiblePLCTargets.Count; k++)
          {
            if (alarmAccessiblePLCTargets[k].CoreObject.Id == targetPlc.CoreObject.Id)
            {
              findTargetInList = true;
              break;
            }
          }
          if (!findTargetInList)
            alarmAccessiblePLCTargets.Add(targetPlc);
        }
      }
      return alarmAccessiblePLCTargets.Count > 0;
    }
    /// <summary>
    /// Get the S7 connections with OPC server that used for alarm access.
    /// </summary>
    /// <param name="opcServer">The OPC server.</param>
    private IConfigObjectCollection GetAlarmAccessibleS7ConnectionsFromOpcServer(IConfigBase opcServer)
    {
      if (opcServer == null)
        return null;
      IConfigObjectTypeInfo s7ConnectinoInfo = opcServer.ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo("S7ConnectionPoint", new DlcVersion(-1, -1, -1, -1));
      if (s7ConnectinoInfo == null)
        return null;
      // All S7 connection points of the server are fetched first and filtered in the loop below.
      IConfigObjectCollection allS7ConnectionsWithOpcServer = ConnService.ConnLinkModel.GetConnsFromCpu(opcServer, s7ConnectinoInfo);

      int allS7ConnectionCount = allS7ConnectionsWithOpcServer.Count;
      //Get S7 connections that used for message configure.
      IConfigObjectCollection s7ConnectionsWithAlarm = opcServer.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);
      for (int i = 0; i < allS7ConnectionCount; i++)
      {
        AttributeAccessCode attrAccessCode = new AttributeAccessCode();
        byte establishmentPoint = allS7ConnectionsWithOpcServer[i].ConfigObject.AttributeAccess.GetAnyAttribute("ConnOpcEstablishment", attrAccessCode, (byte)0);
        if (establishmentPoint == (byte)S7OpcEstablishment.OpcServer && attrAccessCode.IsOkay)
        {
          if (allS7ConnectionsWithOpcServer[i].ConfigObject.AttributeAccess.GetAnyAttribute("ConnOpcBlockAndSymbolMessages", attrAccessCode.GetNew(), false) && attrAccessCode.IsOkay)
            s7ConnectionsWithAlarm.Add(allS7ConnectionsWithOpcServer[i]);
        }
      }
      return s7ConnectionsWithAlarm;
    }
    /// <summary>
    /// Get alarm messages from a target
    /// </summary>
    /// <param name="target">The PLC target</param>
    /// <returns>All alarm messages in a intelligent alarm message folder.</returns>
    private IList<IAlarm> GetAlarmsFromTarget(IConfigBase target)
    {
      IList<IAlarm> alarms = new List<IAlarm>();
      if (target == null)
        return alarms;
      IAlarmServices alarmModelService = (IAlarmServices)WorkingContext.DlcManager.Load("Siemens.Simatic.AlarmServices");
      if (alarmModelService == null)
        return alarms;
      // The core object collections are disposed once their alarms have been extracted.
      using (ICoreObjectCollection standardAlarms = alarmModelService.AlarmManager.GetAlarmsForRuntime(target.CoreObject))
      {
        for (int i = 0; i < standardAlarms.Count; i++)
        {
          IAlarm al = GetAlarmFromCoreObject(standardAlarms[i]);
          if (al != null)
            alarms.Add(al);
        }
      }
      using (ICoreObjectCollection allCustomStateAlarms = alarmModelService.AlarmManager.GetAlarmsByParent(target.CoreObject, AlarmGroup.Custom))
      {
        for (int i = 0; i < allCustomStateAlarms.Count; i++)
        {
          IAlarm customState = GetAlarmFromCoreObject(allCustomStateAlarms[i]);
          if (customState != null)
            alarms.Add(customState);
        }
      }
      return alarms;
    }
    /// <summary>
    /// Reads the LCID of the reference culture from the environment's property container. It falls
    /// back to 0 when the service provider, the property or its CultureInfo value is missing.
    /// </summary>
    private int GetReferenceLanguage(IConfigBase configObject)
    {
      IServiceProvider serviceProvider = (IServiceProvider)configObject.CoreObject.Context.EnvironmentRootObject;
      if (serviceProvider != null)
      {
        IPropertyContainer propertyContainer = (IPropertyContainer)serviceProvider.GetService(typeof(IPropertyContainer));
        IPropertyAdapter referenceCultureProperty = propertyContainer["CoreCultureManager.ReferenceCulture"];
        if (referenceCultureProperty != null)
        {
          CultureInfo ci = referenceCultureProperty.PropertyValue as CultureInfo;
          if (ci != null)
          {
            return ci.LCID;
          }
        }
      }
      return 0;
    }
    /// <summary>
    /// Get alarm instance from ICoreObject
    /// </summary>
    /// <returns>Return alarm instance if the ICoreObject is alarm, otherwise return null.</returns>
    private static IAlarm GetAlarmFromCoreObject(ICoreObject coreObject)
    {
      IBusinessLogicConnector blConnector = coreObject as IBusinessLogicConnector;
      if (blConnector == null)
      {
        return null;
      }

      // This is also null when the connector's business logic is not an IAlarm.
      return blConnector.GetBusinessLogic("Siemens.Simatic.AlarmServices.AlarmBusinessLogicFactory") as IAlarm;
    }
    #endregion
  }
}
