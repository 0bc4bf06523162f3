/*
 * Supplies drive parameters for HMI symbols bound to a connection, caches them per device type and
 * localizes their names through a resource manager. Public queries first call
 * UpdateDeviceCacheIfNeed with the connection handle. That call records the device type and clears
 * the proxy, drive type, parameter and resource caches when the type changes or cannot be
 * resolved. The cleared caches refill lazily: the device proxy is built from the recorded type,
 * drive types and parameters are read from it, and parameter names are localized from resources.
 * Results are then narrowed to the parameters that the connection's PLC CPU value supports.
 * Connection, device and culture events, hooked after attach and unhooked on detach, trigger the
 * same resets.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Manages symbol objects and answers drive-parameter queries for a connection. The
    /// device-dependent caches in the fields below must be reset together whenever the device type
    /// changes.
    /// </summary>
    [UtahManager]
    [UtahLocal]
    public class SymbolManager : HmiObjectManager, ISymbolManager
    {
        #region Fields
        /// <summary>
        /// Property names compared against ObjectChangedEventArgs.PropertyName; only a change to
        /// the connection's Driver or the device's DeviceType re-evaluates the device cache, and
        /// any other property change is ignored.
        /// </summary>
        private const string PROP_DRIVER = "Driver";
        private const string PROP_DEVICETYPE = "DeviceType";
        /// <summary>
        /// Indexer keys read from the device proxy; the values are used only if they are
        /// Drive_Type[] and Drive_Parameter[] respectively, and any other value is ignored.
        /// </summary>
        private const string DEVICEPROXY_DRIVETYPES = "DriveTypes";
        private const string DEVICEPROXY_DRIVEPARAMETERS = "DriveParameters";
        // 前面为变量，后面为变量值
        public const string DISPLAYVALUE_FORMAT = "({0}) {1}"; // 值的最终返回格式 (1)DesiredSpeed —— 速度设置值（变量）+ （3）速度设置值（变量值）
        /// <summary>
        /// Device type from the last handle, or null if it did not resolve. A cache reset happens only when this
        /// value changes or when resolution fails.
        /// </summary>
        private Type deviceType = null;
        /// <summary>
        /// Lazily filled caches; ResetDeviceCaches clears all of them, and a culture change clears
        /// only driveParameters.
        /// </summary>
        private IPropertyAccess deviceProxy = null;
        private List<Drive_Type> driveTypes = null;
        private List<IDriveParameter> driveParameters = null;
        private ResourceManager symbolResourceManager = null;
        #endregion

        #region Constructor
        public SymbolManager()
            : base(TypeResolver.Symbol)
        {
        }
        #endregion

        #region Private properties
        /// <summary>
        /// 符号表专用的资源管理器
        /// </summary>
        private ResourceManager SymbolResourceManager
        {
            // Created on first use and created again after ResetDeviceCaches discards it, so
            // resources are loaded anew for a new device type.
            get
            {
                if (symbolResourceManager == null)
                {
                    symbolResourceManager = new(TypeResolver.Symbol);
                }
                return symbolResourceManager;
            }
        }
        /// <summary>
        ///     <b>All</b> the drive types supported by the current device type cached filed (SERVO or INVERTER); 
        ///     Updated by <see cref="UpdateDeviceCacheIfNeed(HmiObjectHandle)"/>
        /// </summary>
        private List<Drive_Type> DriveTypes
        {
            // If the proxy is null or does not return a Drive_Type array, the field stays null and
            // the read is retried on the next access; a successful read is cached until the next
            // reset.
            get
            {
                if (driveTypes == null)
                {
                    // 该对象的所有元素表示设备支持的驱动器类型
                    if (DeviceProxy?[DEVICEPROXY_DRIVETYPES] is Drive_Type[] drive_Types) // 数组，值为Drive_Type[]，元素是Drive_Type
                    {
                        driveTypes = drive_Types.ToList();
                    }
                }
                return driveTypes;
            }
        }
        /// <summary>
        ///     <b>All</b> the Drive Parameter from device data file by init. The filed will only be reset if device type or culture changed. 
        ///     Updated/Cached by <see cref="LoadDriveParams"/>
        /// </summary>
        public List<IDriveParameter> DriveParameters
        {
            // LoadDriveParams returns an empty list rather than null on failure, so a failed load
            // is cached as empty and is not retried until a device or culture change clears the
            // field.
            get
            {
                if (driveParameters == null)
                {
                    driveParameters = LoadDriveParams();
                }
                return driveParameters;
            }
        }
        private IPropertyAccess DeviceProxy
        {
            // GetDeviceProxy reads the deviceType field, so a proxy can only be built after
            // UpdateDeviceCacheIfNeed has recorded a type; a null result is retried on each
            // access.
            get
            {
                deviceProxy ??= GetDeviceProxy();
                return deviceProxy;
            }
        } 

        #endregion

        #region Protected methods

        /// <summary>
        /// Subscriptions start only after the base attach has completed, so HookEvents can reach
        /// Context and the manager host.
        /// </summary>
        protected override void DoPostAttach()
        {
            base.DoPostAttach();
            HookEvents();
        }

        protected override PreDetachResult DoPreDetach(bool canCloseQuery)
        {
            // When canCloseQuery is true the call only asks whether detaching is possible, so the
            // handlers stay subscribed; they are removed only on the real detach.
            if (!canCloseQuery)
            {
                UnHookEvents();
            }
            return base.DoPreDetach(canCloseQuery);
        }

        private void HookEvents()
        {
            // Without a manager host no handlers are attached at all, not even the culture
            // handler.
            if (Context.GetService(typeof(IManagerHost)) is not IManagerHost host)
            {
                return;
            }

            if (host[TypeResolver.Connection] is IHmiObjectManagerEvents connectionManagerEvents)
            {
                connectionManagerEvents.ObjectCreatedEvent += new HmiObjectEventHandler(HandleConnectionCreated);
                connectionManagerEvents.ObjectChangedEvent += new ObjectChangedEventHandler(HandleConnectionChanged);
                connectionManagerEvents.ObjectDeletedEvent += new HmiObjectEventHandler(HandleConnectionDeleted);
            }
            if (host[TypeResolver.Device] is IHmiObjectManagerEvents deviceManagerEvents)
            {
                deviceManagerEvents.ObjectCreatedEvent += new HmiObjectEventHandler(HandleDeviceCreated);
                deviceManagerEvents.ObjectChangedEvent += new ObjectChangedEventHandler(HandleDeviceChanged);
            }

            // The culture event comes from the parent context's IEventManager, not from the
            // manager host.
            if (Context?.Parent?.GetService(typeof(IEventManager)) is IEventManager cycleEventManager)
            {
                cycleEventManager["CultureChanged"].Targets += new HmiObjectEventHandler(OnCultureChanged);
            }
        }

        private void UnHookEvents()
        {
            if (Context.GetService(typeof(IManagerHost)) is not IManagerHost host)
            {
                return;
            }

            if (host[TypeResolver.Connection] is IHmiObjectManagerEvents connectionManagerEvents)
            {
                // Removal uses new delegate instances, which works because delegates compare equal
                // when target and method match; these pairs must mirror HookEvents exactly.
                connectionManagerEvents.ObjectCreatedEvent -= new HmiObjectEventHandler(HandleConnectionCreated);
                connectionManagerEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(HandleConnectionChanged);
                connectionManagerEvents.ObjectDeletedEvent -= new HmiObjectEventHandler(HandleConnectionDeleted);
            }
            if (host[TypeResolver.Device] is IHmiObjectManagerEvents deviceManagerEvents)
            {
                deviceManagerEvents.ObjectCreatedEvent -= new HmiObjectEventHandler(HandleDeviceCreated);
                deviceManagerEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(HandleDeviceChanged);
            }

            if (Context?.Parent?.GetService(typeof(IEventManager)) is IEventManager cycleEventManager)
            {
                cycleEventManager["CultureChanged"].Targets -= new HmiObjectEventHandler(OnCultureChanged);
            }
        }

        private void HandleConnectionDeleted(object sender, HmiObjectEventArgs args)
        {
            // Acts only when the object reports itself as deleted, and then runs the cache check
            // with the deleted connection's handle.
            if (args?.Object is IHmiObjectState deleteState)
            {
                if (deleteState.Deleted)
                {
                    UpdateDeviceCacheIfNeed(args.Handle);
                }
            }
        }

        private void HandleConnectionCreated(object Source, HmiObjectEventArgs e)
        {
            // Recreated objects are skipped; any other event args lead to a cache check, and a
            // null e passes the empty handle.
            if (e is not ObjectCreatedEventArgs eventArgs || !eventArgs.Recreated)
            {
                UpdateDeviceCacheIfNeed(e?.Handle ?? HmiObjectHandle.Empty);
            }
        }

        private void HandleConnectionChanged(object Source, ObjectChangedEventArgs e)
        {
            if (e != null && e.PropertyName == PROP_DRIVER)
            {
                UpdateDeviceCacheIfNeed(e.Handle);
            }
        }

        // 设备切换会影响符号表远程驱动器参数可选择性
        private void HandleDeviceCreated(object Source, HmiObjectEventArgs e)
        {
            // Same rule as for connections: a created device can change the device type behind the
            // connections, so the cache is checked unless the object was only recreated.
            if (e is not ObjectCreatedEventArgs eventArgs || !eventArgs.Recreated)
            {
                UpdateDeviceCacheIfNeed(e?.Handle ?? HmiObjectHandle.Empty);
            }
        }

        private void HandleDeviceChanged(object Source, ObjectChangedEventArgs e)
        {
            // CPU种类变化 -> PROP_DEVICETYPE = DeviceType
            if (e != null && e.PropertyName == PROP_DEVICETYPE)
            {
                // Only a DeviceType change can alter which proxy, drive types and parameters
                // apply.
                UpdateDeviceCacheIfNeed(e.Handle);
            }
        }

        /// <summary>
        /// Only the localized parts depend on culture. The proxy and drive types stay cached, the
        /// resource manager drops its loaded sets, and the cleared parameter list is reloaded and
        /// relocalized with the new CurrentUICulture on next access.
        /// </summary>
        private void OnCultureChanged(object sender, HmiObjectEventArgs args)
        {
            // 修改程序语言时资源管理器会重置，修改符号表显示的驱动器参数以及其实际数值
            symbolResourceManager?.ReleaseAllResources();

            // Reset DriveParameters and load data
            driveParameters = null;
        }
        #endregion

        #region Public methods

        public override IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options, Guid id, Type subType)
        {
            // Paste requests create nothing and return null; every other copy option goes to the
            // base implementation.
            if (options == CopyOptions.Paste)
            {
                return null;
            }
            return base.CreateHmiObject(parent, name, initData, options, id, subType);
        }

        public IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDriveParameter driveParamInitData)
        {
            // Creation needs a non-null parameter that differs from the default Drive_Parameter
            // and whose UsageCfgFlag is a declared DriveParamUsage value. Enum.IsDefined checks
            // declared members, so a combined flag value passes only if it is itself declared.
            // Otherwise null is returned.
            if (driveParamInitData is not null
                && !driveParamInitData.Equals(default(Drive_Parameter))
                && Enum.IsDefined(typeof(DriveParamUsage), driveParamInitData.UsageCfgFlag))
            {
                // Each key carries one parameter field as an initial value for the new symbol;
                // null strings become empty strings and the usage flag is cast to DriveParamUsage.
                ListDictionary hmiInitData = new ListDictionary
                {
                    { "DriveParamIndex", driveParamInitData.Index },
                    { "DriveParamCount", driveParamInitData.Count },
                    { "DisplayValue", driveParamInitData.DisplayName ?? string.Empty },
                    { "DriveParamDataType", driveParamInitData.DataType ?? string.Empty },
                    { "DriveParamIdStr", driveParamInitData.ParameterIdStr ?? string.Empty },
                    { "DriveParamUsageFlag", (DriveParamUsage)driveParamInitData.UsageCfgFlag }
                };
                return base.CreateHmiObject(parent, name, hmiInitData);
            }
            return null;
        }

        public List<IDriveParameter> GetDriveParameters(HmiObjectHandle connectionHandle)
        {
            // Must run before DriveParameters is read, because it may clear the caches so that the
            // lazy load uses this connection's device type instead of a previous call's.
            UpdateDeviceCacheIfNeed(connectionHandle);
            // Every failure returns a fresh empty list, never null: no parameters for the device,
            // an empty handle, or a handle that does not resolve to a connection.
            if (DriveParameters.IsNullOrEmpty() || connectionHandle == HmiObjectHandle.Empty || !TryGetPlcIdAndCpuId(connectionHandle, out _, out string cpuId))
            {
                return new List<IDriveParameter>();
            }
            return DriveParametersFilter(cpuId);
        }


        /// <summary>
        ///     多标签参数过滤
        /// </summary>
        /// <param name="connectionHandles"></param>
        /// <returns></returns>
        public List<IDriveParameter> GetDriveParameters(List<HmiObjectHandle> connectionHandles)
        {
            if (connectionHandles.IsNullOrEmpty())
            {
                return new List<IDriveParameter>();
            }
            // A single handle takes the simpler path, which gives the same result as the loop.
            if (connectionHandles.Count == 1)
            {
                return GetDriveParameters(connectionHandles.FirstOrDefault());
            }

            // 多标签参数过滤
            HashSet<string> intersectionIds = null;
            List<IDriveParameter> referenceParams = null;

            // Handles may belong to different device types, so the cache check runs per handle and
            // can reset and reload the caches on every iteration when types alternate.
            foreach (HmiObjectHandle handle in connectionHandles)
            {
                UpdateDeviceCacheIfNeed(handle);
                // One unusable handle makes the whole intersection empty, so the method returns at
                // once.
                if (DriveParameters.IsNullOrEmpty() || handle == HmiObjectHandle.Empty || !TryGetPlcIdAndCpuId(handle, out _, out string cpuId))
                {
                    return new List<IDriveParameter>();
                }
                List<IDriveParameter> currentParams = DriveParametersFilter(cpuId);
                if (currentParams.IsNullOrEmpty())
                {
                    return new List<IDriveParameter>();
                }

                // Parameters are compared by ParameterIdStr only. Example: handle A yields P1, P2,
                // P3 and handle B yields P2, P3, P4, so the set shrinks to P2, P3 and the result
                // holds A's P2 and P3 objects in A's order.
                HashSet<string> currentIds = new HashSet<string>(currentParams.Select(param => param.ParameterIdStr));

                if (intersectionIds == null)
                {
                    intersectionIds = currentIds;
                    referenceParams = currentParams;
                }
                else
                {
                    intersectionIds.IntersectWith(currentIds);
                    if (intersectionIds.Count == 0)
                    {
                        return new List<IDriveParameter>();
                    }
                }
            }

            if (intersectionIds == null || intersectionIds.Count == 0 || referenceParams == null)
            {
                return new List<IDriveParameter>();
            }

            return referenceParams.Where(param => intersectionIds.Contains(param.ParameterIdStr)).ToList();
        }


        public IDriveParameter GetDriveParameter(HmiObjectHandle connection, string parameterStr)
        {
            List<IDriveParameter> connDParametersList = GetDriveParameters(connection);
            if (connDParametersList is null)
            {
                return null;
            }
            // Matches the text against either the id or the localized DisplayValue, ignoring case
            // under invariant rules; the first match in filtered order wins, and null is returned
            // when nothing matches.
            return connDParametersList.FirstOrDefault(x => string.Equals(x.ParameterIdStr, parameterStr, StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(x.DisplayValue, parameterStr, StringComparison.InvariantCultureIgnoreCase));
        }

        public bool IsDriveParameterAvailable(HmiObjectHandle connection, string parameterStr)
        {
            // Uses the same filtered lookup, so a parameter that the connection's drive does not
            // support counts as unavailable.
            return GetDriveParameter(connection, parameterStr) != null;
        }

        public void UpdateHmiSymbol(IHmiSymbol hmiSymbol, IDriveParameter driveParameter)
        {
            // Same validation as CreateHmiObject; if it fails, including for a null symbol, the
            // symbol is left unchanged.
            if (hmiSymbol is not null && driveParameter is not null
                    && !driveParameter.Equals(default(Drive_Parameter))
                    && Enum.IsDefined(typeof(DriveParamUsage), driveParameter.UsageCfgFlag))
            {
                hmiSymbol.DriveParamIndex = driveParameter.Index;
                hmiSymbol.DriveParamCount = driveParameter.Count;
                hmiSymbol.DisplayValue = driveParameter.DisplayName ?? string.Empty;
                hmiSymbol.DriveParamDataType = driveParameter.DataType ?? string.Empty;
                hmiSymbol.DriveParamIdStr = driveParameter.ParameterIdStr ?? string.Empty;
                hmiSymbol.DriveParamUsageFlag = (DriveParamUsage)(int)driveParameter.UsageCfgFlag;
            }
        }
        public void UpdateHmiSymbol(IHmiSymbol hmiSymbol, HmiObjectHandle connection, string parameterStr)
        {
            IDriveParameter curConnDriveParameter = GetDriveParameter(connection, parameterStr);
            // When the lookup finds nothing it passes null, which the overload above ignores.
            UpdateHmiSymbol(hmiSymbol, curConnDriveParameter);
        }

        /// <summary>
        ///     Builds the display string for a drive parameter based on its identifier and culture info.
        /// </summary>
        /// <param name="driveParamIdStr">
        ///     The drive parameter identifier string.
        /// </param>
        /// <param name="cultureInfo">
        ///     The culture information to use for resource retrieval. If null, the current UI culture is used.
        /// </param>
        /// <returns>
        ///     Returns the display string.
        /// </returns>
        public string BuildDriveParameterDisplayString(string driveParamIdStr, CultureInfo cultureInfo = null)
        {
            if (string.IsNullOrEmpty(driveParamIdStr))
            {
                return null;
            }

            // Resources are keyed as DP_ plus the id. Example: id X with resource DP_X reading
            // Speed gives (X) Speed through DISPLAYVALUE_FORMAT, while a missing or empty resource
            // gives null rather than the bare id.
            string resourceName = $"DP_{driveParamIdStr}";
            string realName = TryGetStringResource(cultureInfo ?? CultureInfo.CurrentUICulture, SymbolResourceManager, resourceName);

            if (!string.IsNullOrEmpty(realName))
            {
                return string.Format(DISPLAYVALUE_FORMAT, driveParamIdStr, realName);
            }

            return null;
        }

        #endregion


        #region Private methods

        /// <summary>
        ///     Upadte the device cache <br/>
        ///     装置の キャッシュを更新
        /// </summary>
        /// <param name="actHandle">
        ///     The active handle.
        /// </param>
        private void UpdateDeviceCacheIfNeed(HmiObjectHandle actHandle)
        {
            // An unresolvable handle clears the type and all caches unconditionally, so later
            // reads find no parameters until a handle with a proxy-backed device is checked.
            if (!TryGetDeviceType(actHandle, out Type deviceType))
            {
                this.deviceType = null;
                ResetDeviceCaches();
                return;
            }

            // Compares Type references; the same device type leaves every cache, including loaded
            // parameters, untouched.
            if (this.deviceType != deviceType)
            {
                this.deviceType = deviceType;
                ResetDeviceCaches();
            }
        }
        /// <summary>
        ///     Get the type of the device to proxy. The data finally get from the object's GetDeviceType().
        /// </summary>
        /// <param name="actHandle"></param>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        private bool TryGetDeviceType(HmiObjectHandle actHandle, out Type deviceType)
        {
            deviceType = null;

            if (!actHandle.IsEmpty && Context is not null)
            {
                // Every link must hold: the handle resolves to an HMI object, its device is an
                // IHmiDevice, that device has type info, and the type info reports an existing
                // proxy. Only then is the object's device type taken.
                if (actHandle.GetHmiBaseObject(Context) is IHmiObject hmiObject && hmiObject.Device?.BaseHmiObject is IHmiDevice hmiDevice && hmiDevice.GetDeviceTypeInfo() is IDeviceTypeInfo deviceTypeInfo && deviceTypeInfo.ProxyExists())
                {
                    deviceType = hmiObject.GetDeviceType();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get the Plc and CPU IDs.
        /// </summary>
        /// <param name="connHandle"></param>
        /// <param name="plcId"></param>
        /// <param name="cpuId"></param>
        /// <returns></returns>
        private bool TryGetPlcIdAndCpuId(HmiObjectHandle connHandle, out string plcId, out string cpuId)
        {
            plcId = string.Empty;
            cpuId = string.Empty;

            if (connHandle != HmiObjectHandle.Empty)
            {
                // Any IHmiConnection counts as success even when ConnParams is null, which leaves
                // cpuId null; DriveParametersFilter then returns an empty list because it rejects
                // a null or empty cpuId.
                if (connHandle.GetHmiBaseObject(Context) is IHmiConnection connection)
                {
                    // 现在 使用连接作为驱动程序 而不是CPU。
                    plcId = connection.Driver; // S7-1200等
                    cpuId = connection.ConnParams?.PlcCPU; // S200等
                    return true;
                }
            }
            return false;
        }

        private void ResetDeviceCaches()
        {
            deviceProxy = null;
            driveTypes = null;
            // Set driveParameters null, it will be reloaded when needed.
            driveParameters = null;

            // The resource manager is released and dropped too, so SymbolResourceManager builds a
            // new one on next use.
            if (symbolResourceManager != null)
            {
                // Removes all resources that are cached by this ResourceManager object.
                symbolResourceManager.ReleaseAllResources();
                symbolResourceManager = null;
            }
        }

        /// <summary>
        ///     从设备代理加载驱动器参数，并按当前UI语言本地化其显示名称。
        /// </summary>
        /// <returns></returns>
        private List<IDriveParameter> LoadDriveParams()
        {
            try
            {
                // Reading DeviceProxy here may create the proxy from the current deviceType;
                // without a proxy or a parameter array the result is an empty list.
                if (DeviceProxy != null && TryGetDriveParameters(out List<IDriveParameter> loadedParameters))
                {
                    return GetLocalizedDriveParameters(loadedParameters?.ToList());
                }
                return new List<IDriveParameter>();
            }
            catch (PropertyNotExistException ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
            // Both catch blocks log the exception and fall through to this empty list, so callers
            // get neither an exception nor null from here.
            return new List<IDriveParameter>();
        }

        /// <summary>
        ///     对现在<b>装置的型号</b>支持的驱动器参数，根据用户配置及内部属性进行过滤。
        /// </summary>
        /// <param name="cpuId"></param>
        /// <returns></returns>
        private List<IDriveParameter> DriveParametersFilter(string cpuId)
        {
            // Filtering happens only with a non-empty cpuId, loaded parameters and a drive type
            // whose DriveType equals cpuId; otherwise the result is empty.
            List<IDriveParameter> filteredDrvieParameters;

            // cpuId - 现在 使用连接作为驱动程序 而不是cpu。
            if (!string.IsNullOrEmpty(cpuId) && !DriveParameters.IsNullOrEmpty() && TryGetSupportedParameters(cpuId, out HashSet<string> supportedSet))
            {
                // Keeps a parameter whose id is in the drive's supported set and whose usage flag
                // parses with the bit for the drive: Servo for S200, Inverter for G200. Any other
                // cpuId keeps nothing. Example: for S200, usage Servo|Inverter is kept and
                // Inverter alone is dropped.
                filteredDrvieParameters = DriveParameters
                        .Where(param => supportedSet.Contains(param.ParameterIdStr) &&
                            Enum.TryParse<DriveParamUsage>(param.UsageCfgFlag.ToString(), out DriveParamUsage usage) &&
                            (
                                // Servo
                                (cpuId == "S200" && usage.HasFlag(DriveParamUsage.Servo))
                                ||
                                // Inverter
                                (cpuId == "G200" && usage.HasFlag(DriveParamUsage.Inverter))
                            ))
                        .ToList();
            }
            else
            {
                filteredDrvieParameters = new List<IDriveParameter>();
            }
            return filteredDrvieParameters;
        }

        /// <summary>
        /// Initialize the HMI device level agency. It is used to query whether the device type supports driving parameter access.
        /// If <see cref="IPropertyAccess"/> is supported, the device proxy provides the drive types and drive parameters.
        /// <br> For Example: 
        ///     <see cref="Drive_Type"/> (SERVO; INVERTER)
        ///     <see cref="Drive_Parameter"/> (Every Drive params of servo ||| Every Drive params of inverter)
        /// </br>
        /// 用于查询设备类型是否支持驱动访问参数。设备类型是否支持驱动参数访问，可以通过查询IPropertyAccess接口来判断。
        /// </summary>
        /// <returns></returns>
        private IPropertyAccess GetDeviceProxy()
        {
            if (deviceType == null)
            {
                return null;
            }

            // A null Context, a missing IDeviceProxyService, or a proxy that does not implement
            // IPropertyAccess all yield no proxy.
            if (((IServiceProvider)Context)?.GetService(typeof(IDeviceProxyService)) is not IDeviceProxyService service)
            {
                return null;
            }

            if (service.CreateHmiDeviceProxy(TypeResolver.Connection, deviceType) is IPropertyAccess iPropertyAccess)
            {
                return iPropertyAccess;
            }
            return null;
        }

        /// <summary>
        ///     Get the <b>supported drive parameter</b> for the current <b>drive type(S200, G200, etc.)</b>. 
        /// <code>
        /// DriveParametersSDataModule.xml : S200
        ///    DriveParametersGDataModule.xml : G200
        ///    DriveParametersVDataModule.xml : V200  |||  D200
        ///    DriveParametersDCPDataModule.xml : DCP
        /// </code>
        /// </summary>
        /// <param name="cpuId"></param>
        /// <returns></returns>
        private bool TryGetSupportedParameters(string cpuId, out HashSet<string> supportedSet)
        {
            supportedSet = new HashSet<string>();

            // 驱动类型(SERVO, INVERTER) <-> 拥有的属性(GUID值)
            // 过滤器当前驱动器 型号 信息
            Drive_Type? driveGuidList = DriveTypes?.FirstOrDefault(dType => dType.DriveType == cpuId);

            // When a drive type value is present but its SupportedParameters is null, the method
            // still returns true with an empty set, so every parameter is filtered out.
            if (driveGuidList.HasValue)
            {
                // Some device may do not support supported parameters (such as only Frequency inverters don't have a speed setting value parameter).
                supportedSet = new HashSet<string>(driveGuidList.Value.SupportedParameters ?? Array.Empty<string>());
                return true;
            }

            return false;
        }

        /// <summary>
        /// 从设备代理获取驱动参数，并将其返回为IDriveParameter对象列表
        /// </summary>
        /// <returns>
        ///     成功获取时返回true；列表是装置支持的全部驱动参数，
        ///     注意这是一个未过滤的全部清单
        /// </returns>
        private bool TryGetDriveParameters(out List<IDriveParameter> driveParameters)
        {
            driveParameters = new List<IDriveParameter>();

            // Drive_Parameter[]  特性：元素（Drive_Parameter）包含所有驱动器参数
            // DriveParameters 在 DeviceAttributes.xml 定义
            if (DeviceProxy?[DEVICEPROXY_DRIVEPARAMETERS] is Drive_Parameter[] drive_Parameters)
            {
                // Each Drive_Parameter element is exposed through IDriveParameter, so the
                // localization step can set its display fields.
                driveParameters = drive_Parameters.Cast<IDriveParameter>().ToList();
                return true;
            }

            return false;
        }

        /// <summary>
        ///     按当前UI语言获得当前devicetype的所有驱动器参数的本地化显示名称。
        /// </summary>
        /// <param name="driveParameters"></param>
        /// <returns></returns>
        private List<IDriveParameter> GetLocalizedDriveParameters(List<IDriveParameter> driveParameters)
        {
            // The culture is read once, so every parameter in one load is localized with the same
            // culture.
            CultureInfo initCultureInfo = CultureInfo.CurrentUICulture;
            List<IDriveParameter> localizedParameters = new List<IDriveParameter>(driveParameters.Count);

            foreach (IDriveParameter param in driveParameters)
            {
                // Check if [.RESX] include driveParameter.ParameterIdStr
                string resourceName = $"DP_{param.ParameterIdStr}";
                string localizedDisplayName = TryGetStringResource(initCultureInfo, SymbolResourceManager, resourceName);
                IDriveParameter tempDParam = param;

                // Without a resource, both DisplayName and DisplayValue fall back to the original
                // DisplayName; with one, DisplayValue follows the same (id) name pattern as
                // DISPLAYVALUE_FORMAT.
                if (string.IsNullOrEmpty(localizedDisplayName))
                {
                    tempDParam.DisplayName = param.DisplayName;      // 找不到翻译 -> 原来的值
                    tempDParam.DisplayValue = param.DisplayName;      // 找不到翻译 -> 原来的值
                }
                else
                {
                    tempDParam.DisplayName = localizedDisplayName;
                    tempDParam.DisplayValue = $"({param.ParameterIdStr}) {localizedDisplayName}";
                }
                localizedParameters.Add(tempDParam);
            }
            return localizedParameters;
        }

        /// <summary>
        ///   Tries to get a string resource.
        /// </summary>
        /// <param name="cultureInfo">.</param>
        /// <param name="name">The resource ID.</param>
        /// <returns>Returns the string if the resource exist, otherwise null.</returns>
        private string TryGetStringResource(CultureInfo cultureInfo, ResourceManager resourceManager, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (resourceManager == null)
            {
                return null;
            }

            try
            {
                // A null culture uses the GetString overload that resolves with the current UI
                // culture.
                string result = cultureInfo == null ? resourceManager.GetString(name) : resourceManager.GetString(name, cultureInfo);
                // An empty resource string is reported as null, like a missing one; only
                // MissingManifestResourceException is caught and logged.
                return string.IsNullOrEmpty(result) ? null : result;
            }
            catch (MissingManifestResourceException ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
            return null;
        }
        #endregion
    }
}
