/*
 * Helper routines for OPC UA certificate handling on hardware configuration objects. It finds the
 * CPU and its common module through the link navigator and reads attributes from it, such as the
 * global-security flag. It also builds method-data requests that are sent through
 * BaseActions.CallMethod to list, delete, export and link PKI items, to enable global security and
 * to query login and master-secret state. List results are turned into object-picker rows whose
 * property adapters are read back by the id helpers. Certificate ids travel either as
 * semicolon-joined strings or as uint arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.PropertyAdapter;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using static Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper
{
    /// <summary>
    /// Stateless, so every member works only from its arguments and from services reached through
    /// them.
    /// </summary>
    internal static class SecurityHelper
    {
        /// <summary>
        /// DLC id used by IsModeOffline to load the online service.
        /// </summary>
        internal const string PeOnlineServiceId = "Siemens.Automation.DomainServices.OnlineService";


        /// <summary>
        /// Returns false for null. The item's own attribute wins whenever it can be read. Otherwise
        /// the CPU common module's value is used, and false results when neither can be read.
        /// </summary>
        internal static bool IsGlobalCertificateManagerSelected(IConfigBase item)
        {
            if (item == null)
                return false;
            bool isGlobalSecurityEnabled = false;
            var attributeName = "UseGlobalSecuritySettings";
            if (TryGetAttribute(item, attributeName, out isGlobalSecurityEnabled))
                return isGlobalSecurityEnabled;
            var cpu = GetCpuCommon(item.CoreObject);
            if (cpu != null) 
                TryGetAttribute(GetLeanConfigObjectFromCoreObject(cpu), attributeName, out isGlobalSecurityEnabled);
            return isGlobalSecurityEnabled;
        }

        /// <summary>
        /// Returns true only when the attribute access code reports success. attributeValue still
        /// holds whatever GetAnyAttribute returned, with false as the default, so callers should
        /// check the return value first.
        /// </summary>
        internal static bool TryGetAttribute(IConfigBase coreObject, string attribute, out bool attributeValue)
        {
            attributeValue = false;
            if (coreObject == null) 
                return false;
            var attributeAccessCode = new AttributeAccessCode();
            attributeValue = coreObject.AttributeAccess.GetAnyAttribute<bool>(attribute, attributeAccessCode, false);
            return attributeAccessCode.IsOkay;
        }

        /// <summary>
        /// True only when an online target is linked, the online service loads, the target state is
        /// OFFLINE or ConnectionCheck, and the object is not read-only. In every other case,
        /// including no target, the result is false.
        /// </summary>
        internal static bool IsModeOffline(IConfigBase configObject)
        {
            var onlineService = configObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(PeOnlineServiceId) as IOnlineService;
            var link = configObject.HwcnBasicsFacade.LinkNavigator.GetObjects(configObject.CoreObject, "LinkNavigator", LinkNavigatorConstants.GetOnlineTarget);
            if ((link != null) && (link.Count > 0) && (onlineService != null))
            {
                // Only the first linked online target is checked.
                var target = link[0];
                var state = onlineService.GetOnlineState(target);
                return ((state == TargetOnlineState.OFFLINE) || (state == TargetOnlineState.ConnectionCheck)) && !configObject.IsReadOnly();
            }
            return false;
        }

        /// <summary>
        /// Finds the controller targets through the link navigator loaded from the item's DLC
        /// context. It returns the first one that is not at a parking place, or null when any step
        /// yields nothing.
        /// </summary>
        internal static ICoreObject GetCpu(ICoreObject item)
        {
            if (item == null) 
                return null;
            var dlc = item.Context as IDlc;
            if (dlc == null) 
                return null;
            var moinNavigator = dlc.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.LinkNavigator.LinkNavigator") as ILinkNavigator;
            if (moinNavigator == null) 
                return null;
            var cpus = moinNavigator.GetObjects(item, "LinkNavigator", LinkNavigatorConstants.GetControllerTargetsExt);
            if ((cpus == null) || (cpus.Count == 0)) 
                return null;

            foreach (ICoreObject cpu in cpus)
            {
                if (!cpu.IsAtParkingPlace()) 
                    return cpu;
            }
            return null;
        }

        internal static ILeanConfigObject GetLeanConfigObjectFromCoreObject(ICoreObject coreObject)
        {
            if (coreObject == null) 
                return null;
            // LoadHwcnBasicsFacadeDlc is cast with as, so a non-facade result gives null here
            // before GetLeanConfigObject is called.
            var hwFacade = coreObject.LoadHwcnBasicsFacadeDlc() as IHwcnBasicsFacade;
            return hwFacade.GetLeanConfigObject(coreObject);
        }

        /// <summary>
        /// Extension method. An item that is itself a common module is returned unchanged.
        /// Otherwise the CPU's linked elements are scanned and the first common module among them
        /// is returned, or null.
        /// </summary>
        internal static ICoreObject GetCpuCommon(this ICoreObject item)
        {
            if (IsCpuCommonModule(item)) 
                return item;
            var cpu = GetCpu(item);
            if (cpu == null) 
                return null;

            // The linked-object collection is disposed by the using block once the scan ends, even
            // on the early return.
            using (var cpuCommonModuleColl = cpu.GetLinkedObjects(HWObjectData.Elements, GetLinkedObjectsFlags.SubNetTarget))
            {
                foreach (ICoreObject cpuCommonModule in cpuCommonModuleColl)
                {
                    if (IsCpuCommonModule(cpuCommonModule)) 
                        return cpuCommonModule;
                }
            }
            return null;
        }

        /// <summary>
        /// A device item counts as the common module when its PositionNumber attribute is readable
        /// and equals the value held in bcpuCommon. An unreadable attribute gives false, even
        /// though the default of 0 is returned.
        /// </summary>
        private static bool IsCpuCommonModule(ICoreObject deviceItem)
        {
            var bcpuCommon = 5;
            var leanConfig = GetLeanConfigObjectFromCoreObject(deviceItem);
            var accessCode = new AttributeAccessCode();
            var positionNumber = leanConfig.AttributeAccess.GetAnyAttribute<int>("PositionNumber", accessCode, 0);
            return accessCode.IsOkay && positionNumber == bcpuCommon;
        }

        /// <summary>
        /// Lists PKI items for the key type. The global-store argument is added only when the flag
        /// is true, so false sends no argument rather than an explicit false. The result is always
        /// non-null and already converted for the object picker.
        /// </summary>
        internal static BrowsableCollection GetCertificates(IConfigBase configObject, CertificateKeyType certificateKeyType, bool isPkiitemGlobalStore = false)
        {
            var methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodGetPkiItemList;
            methodData.Arguments.Add(PkiContainerCacheArguments.PkiItemPrivateKey, certificateKeyType);
            if (isPkiitemGlobalStore)
            {
                methodData.Arguments.Add(PkiContainerCacheArguments.PkiItemFromGlobalStore, true);
            }
            return ExecutePkiItemPrivateKey(configObject, methodData);
        }

        private static BrowsableCollection ExecutePkiItemPrivateKey(IConfigBase configObject, IMethodData methodData)
        {
            // Guards against a request built for another method, because the conversion below
            // expects the item list's return shape.
            if (methodData.Name != PkiContainerCacheMethods.GenericMethodGetPkiItemList)
                throw new InvalidOperationException("Invalid Method name '" + methodData.Name + "'!. Please use the Method name 'GenericMethodGetPkiItemList' instead.");
            configObject.BaseActions.CallMethod(methodData);
            BrowsableCollection certificates;
            // A return value that is not an IBrowsableCollection becomes null, and
            // ConvertCertificates then yields an empty collection. The original collection is
            // disposed after the copy is made.
            using (var certCollection = methodData.ReturnValue as IBrowsableCollection)
                certificates = ConvertCertificates(certCollection);
            return certificates;

        }

        /// <summary>
        ///  Gets Pki Item By Usage
        /// </summary>
        internal static BrowsableCollection GetSpecificCertificates(IConfigBase configObject, CertificateKeyType certificateKeyType, CertificateUsage usage, IPropertyAdapter certificatePropertyAdapter)
        {
            // Same request as GetCertificates plus an id filter taken from the property adapter
            // and a usage filter. Unlike the other list helpers, it rejects a null configObject
            // with an explicit exception.
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }
            var methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodGetPkiItemList;
            methodData.Arguments.Add(PkiContainerCacheArguments.PkiItemPrivateKey, certificateKeyType);
            methodData.Arguments.Add(PkiContainerCacheArguments.PkiItemIdFilterPropertyAdapter, certificatePropertyAdapter);
            methodData.Arguments.Add(PkiContainerCacheArguments.PkiItemUsage, usage);
            return ExecutePkiItemPrivateKey(configObject, methodData);
        }

        /// <summary>
        /// Unlike GetCertificates, the raw return value is given back without conversion, and it is
        /// null when it is not a BrowsableCollection.
        /// </summary>
        internal static BrowsableCollection GetSourceCertificates(IConfigBase configObject, CertificateKeyType certificateKeyType)
        {
            var methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodGetPkiItemList;
            methodData.Arguments.Add(PkiContainerCacheArguments.PkiItemPrivateKey, certificateKeyType);
            configObject.BaseActions.CallMethod(methodData);
            var certificates = methodData.ReturnValue as BrowsableCollection;
            return certificates;

        }
        
        /// <summary>
        /// Lists items filtered by the adapter with the key type NotSet. The raw collection is
        /// returned unconverted, or null when the return value is another type.
        /// </summary>
        internal static BrowsableCollection GetCertificates(IConfigObject configObject, IPropertyAdapter certificatePropertyAdapter)
        {
            var methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodGetPkiItemList;
            methodData.Arguments.Add(PkiContainerCacheArguments.PkiItemIdFilterPropertyAdapter, certificatePropertyAdapter);
            methodData.Arguments.Add(PkiContainerCacheArguments.PkiItemPrivateKey, CertificateKeyType.NotSet);
            configObject.BaseActions.CallMethod(methodData);
            if (methodData.ReturnValue is BrowsableCollection certificates)
                return certificates;

            return null;
        }

        internal static bool IsUserLogged(IConfigBase configObject)
        {
            var userLoginMethod = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            userLoginMethod.Name = OpcUaServerCertificateMethods.GenericMethodIsUserLoggedIn;
            configObject.BaseActions.CallMethod(userLoginMethod);
            // A null return value counts as not logged in.
            return ((bool?)userLoginMethod.ReturnValue).GetValueOrDefault();

        }

        /// <summary>
        ///  Modify the return value of the methods that returns Browsable collection such as 'GenericMethodGetPkiItemList' as an ObjectPicker compatible
        /// </summary>
        /// <param name="certificateCollection"></param>
        /// <returns>Browsable collection of certificates as ObjectPicker compatible</returns>
        internal static BrowsableCollection ConvertCertificates(IBrowsableCollection certificateCollection, Icon imageIcon = null)
        {
            // A null input gives an empty collection rather than null, so callers can always
            // enumerate the result.
            var certificateCollectionObjectPicker = new BrowsableCollection();
            if (certificateCollection == null)
                return certificateCollectionObjectPicker;

            foreach (IBrowsable browsable in certificateCollection)
            {
                certificateCollectionObjectPicker.Add(ConvertCertificate(browsable, imageIcon));
            }
            return certificateCollectionObjectPicker;
        }

        /// <summary>
        /// Builds a picker row from a source item. The adapters are added in this order: the
        /// optional icon, the Id, the Name shown as applicant, the certificate service, the Issuer,
        /// and NotAfter shown as valid-to. The source container must hold all five keys Id, Name,
        /// Issuer, NotAfter and CertificateService.
        /// </summary>
        internal static ServerCertificateBrowsable ConvertCertificate(IBrowsable browsable, Icon imageIcon = null)
        {
            var certificateSrc = new ServerCertificateBrowsable();
            var listAdapter = new List<IPropertyAdapter>();
            var  propertyContainer =  browsable.PropertyContainer();
            if (imageIcon != null)
            {
                var adapterIcon = new SimplePropertyAdapter("CertificateIcon", typeof(Icon))
                {
                    PropertyValue = imageIcon
                };
                listAdapter.Add(adapterIcon);
            }
            var adapterId = new SimplePropertyAdapter("OpcCertificateId", typeof(string))
           {
                Enable = true,
                PropertyValue = propertyContainer["Id"].PropertyValue
            };

            var adapterApplicant = new SimplePropertyAdapter("OpcCertificateApplicant", typeof(string))
           {
                Enable = true,
                PropertyValue = propertyContainer["Name"].PropertyValue
            };

            var adapterIssuer = new SimplePropertyAdapter("OpcCertificateIssuer", typeof(string))
           {
                Enable = true,
                PropertyValue = propertyContainer["Issuer"].PropertyValue
            };

            var adapterValidUntil = new SimplePropertyAdapter("OpcCertificateValidTo", typeof(string))
           {
                Enable = true,
                PropertyValue = propertyContainer["NotAfter"].PropertyValue
            };

            listAdapter.Add(adapterId);
            listAdapter.Add(adapterApplicant);
            IPropertyAdapter certificateService = new CertificateServiceUiAdapter(propertyContainer["CertificateService"]);
            // The service adapter wraps the source adapter but is given the string form of its
            // value.
            certificateService.PropertyValue = propertyContainer["CertificateService"].PropertyValue.ToString();
            listAdapter.Add(certificateService);
            listAdapter.Add(adapterIssuer);
            listAdapter.Add(adapterValidUntil);

            certificateSrc.PropertyAdapters = listAdapter;
            return certificateSrc;
        }

        /// <summary>
        /// Joins the two values with a semicolon and then trims semicolons from both ends. For
        /// example ("3","7") gives "3;7", ("","7") gives "7", and ("3;","") gives "3" because every
        /// trailing semicolon is removed.
        /// </summary>
        internal static string GetConstructValue(string propertyValue, string appendValue)
        {
            var builder = new PEStringBuilder(3);
            builder.Append(propertyValue);
            builder.Append(";");
            builder.Append(appendValue);

            return builder.ToString().Trim(';');
        }

        /// <summary>
        /// Collects the OpcCertificateId of each non-empty row into a semicolon-separated string.
        /// Rows whose id is null are skipped. For example, ids 4, null and 9 give "4;9;", which the
        /// final trim turns into "4;9".
        /// </summary>
        internal static string GetConstructValue(IRowAccess rows)
        {
            var builder = new StringBuilder();

            foreach (var row in rows)
            {
                var identifier = ((Row)row).Identifier as IBrowsable;
                if (identifier is IEmptyRowIdentifier)
                    continue;

                object cellValue = identifier.PropertyContainer()["OpcCertificateId"].PropertyValue;
                if (cellValue != null)
                {
                    builder.Append(cellValue);
                    builder.Append(";");
                }
            }

            return builder.ToString().Trim(';');
        }

        /// <summary>
        /// Uses the filtered list overload, so the result is unconverted and may be null.
        /// </summary>
        internal static BrowsableCollection GetSelectedCertificates(IConfigBase startObject, IPropertyAdapter certificatePropertyAdapter)
        {
            return GetCertificates(startObject.ConfigObject, certificatePropertyAdapter);
        }

        /// <summary>
        /// Builds the certificate object picker. Its root is a single parent browsable carrying the
        /// key type, and the same instance serves as the command object for the add-new-certificate
        /// option. The returned adapter is bound to the OpcCertificateApplicant column.
        /// </summary>
        internal static IPropertyAdapter GetObjectPickerPropertyAdapter(IConfigBase configObject, IServiceProvider serviceProvider, CertificateKeyType certificateKeyType)
        {
            var orginalValues = new BrowsableCollection();
            var certificateParent = new CertificateParentBrowsable(configObject);
            certificateParent.CertificateKey = certificateKeyType;
            orginalValues.Add(certificateParent);
            var newOptions = new CertificateObjectPickerContext();
            newOptions.SetGenericBrowserListViewScopes(new string[] { "RootBrowsable", "AllChilds" });
            newOptions.EnableShowProperties = true;
            newOptions.CustomNameColumnInfo = new CertificateNameColumnInfoService();
            var createNewObjectInfo = new CreateNewObjectInfo("Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateBrowsables.CertificateParentBrowsable", new MultiLanguageString(@"Add New Certificate"), "Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateControls.AddNewCertificate")
            {
                ExplicitCommandObject = certificateParent,
                ProvideCommandObject = true

            };

            newOptions.NewOptions = new ObjectPickerNewOption(true, createNewObjectInfo);
            newOptions.TreeOptions = ObjectPickerTreeOption.Default;
            newOptions.TreeBrowsingContext = new BrowsingContext("Siemens.Simatic.HwConfiguration.XddBusinessLogic.OpcUaServerCertificateBrowser", new string[] { "RootBrowsable" });
            newOptions.RootObjectCollection = orginalValues;
            return new CertificateObjectPickerAdapter("OpcCertificateApplicant", newOptions, serviceProvider, null, false);
        }

        internal static bool IsWebserverCertificate(IConfigObject configObject)
        {

            AttributeAccessCode accessCode = new AttributeAccessCode();
            // Only the readability of the attribute matters here. The value read, and the -99
            // default, are discarded.
            configObject.AttributeAccess.GetAnyAttribute<int>(Constants.HwcnAttribute.WebServerCertificateId, accessCode, -99);
            return accessCode.IsOkay;
        }

        /// <summary>
        /// Deletes the certificates whose ids can be parsed from the given rows, and makes no call
        /// at all when none can. The usage argument is computed from the full list passed in.
        /// RemoveItem is sent only when it is true.
        /// </summary>
        internal static void DeleteCertificates(IConfigBase configObject, IList<IBrowsable> certificateIds, bool isRemoveItemRequired, CertificateCategory certificateCategory)
        {
            uint[] certificateIdsArray = GetCertificateIdsFromBrowsables(certificateIds);

            if (certificateIdsArray.Length == 0)
                return;

            IMethodData methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodDeleteItem;
            methodData.Arguments.Add("CertificateIDs", certificateIdsArray);
            methodData.Arguments.Add(PkiContainerCacheArguments.CertificateCategory, certificateCategory);
            ICertificateServiceUsageMap certifcateServiceUsageMap = new DeviceCertificateServiceUsageMap();
            methodData.Arguments.Add(PkiContainerCacheArguments.CertificateUsage, certifcateServiceUsageMap.GetCertificateUsage(certificateIds, configObject.ConfigObject, certificateCategory));
            if (isRemoveItemRequired)
                methodData.Arguments.Add(PkiContainerCacheArguments.RemoveItem, isRemoveItemRequired);
            configObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Same as the other overload, but also passes the property adapter that holds the ids, so
        /// the called method can work with it.
        /// </summary>
        internal static void DeleteCertificates(IConfigBase configObject, IList<IBrowsable> certificateIds, IPropertyAdapter certificatePropertyAdapter, bool isRemoveItemRequired, CertificateCategory certificateCategory)
        {
            uint[] certificateIdsArray = GetCertificateIdsFromBrowsables(certificateIds);

            if (certificateIdsArray.Length == 0)
                return;

            IMethodData methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodDeleteItem;
            methodData.Arguments.Add("CertificateIDs", certificateIdsArray);
            methodData.Arguments.Add("CertificateIDsPropertyAdapter", certificatePropertyAdapter);
            methodData.Arguments.Add(PkiContainerCacheArguments.CertificateCategory, certificateCategory);
            ICertificateServiceUsageMap certifcateServiceUsageMap = new DeviceCertificateServiceUsageMap();
            methodData.Arguments.Add(PkiContainerCacheArguments.CertificateUsage, certifcateServiceUsageMap.GetCertificateUsage(certificateIds, configObject.ConfigObject, certificateCategory));
            if (isRemoveItemRequired)
                methodData.Arguments.Add(PkiContainerCacheArguments.RemoveItem, isRemoveItemRequired);
            configObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Exports the parsed ids, and makes no call when none can be parsed.
        /// </summary>
        internal static void ExportCertificates(IConfigBase configObject, IList<IBrowsable> certificateIds)
        {
            uint[] certificateIdsArray = GetCertificateIdsFromBrowsables(certificateIds);

            if (certificateIdsArray.Length == 0)
                return;

            IMethodData methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodExportItem;
            methodData.Arguments.Add("CertificateIDs", certificateIdsArray);
            configObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Links one certificate, and does nothing when its id cannot be parsed. When an adapter is
        /// given, both its current value and the adapter itself are sent. Without an adapter,
        /// neither argument is added.
        /// </summary>
        internal static void LinkCertificates(IConfigBase configObject, IBrowsable browsable, CertificateCategory certificateCategory,  bool isSingleCertificate, IPropertyAdapter certificatePropertyAdapter = null)
        {
            if (!TryGetCertificateIdFromBrowsable(browsable, out uint certificateId))
                return;

            IMethodData methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = PkiContainerCacheMethods.GenericMethodLinkItem;
            methodData.Arguments.Add("CertificateID", certificateId);
            methodData.Arguments.Add(PkiContainerCacheArguments.IsSingleCertificate, isSingleCertificate);
            if (certificatePropertyAdapter != null)
            {
                methodData.Arguments.Add(PkiContainerCacheArguments.CurrentCertificateId, certificatePropertyAdapter.PropertyValue);
                methodData.Arguments.Add("CertificateIDsPropertyAdapter", certificatePropertyAdapter);
            }
            methodData.Arguments.Add(PkiContainerCacheArguments.CertificateCategory, certificateCategory);
            configObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Rows that are empty or have no parsable id are dropped. Duplicates are kept in input
        /// order.
        /// </summary>
        private static uint[] GetCertificateIdsFromBrowsables(IList<IBrowsable> browsables)
        {
            IList<uint> certificateIds = new List<uint>();

            foreach (IBrowsable browsable in browsables)
            {
                if (TryGetCertificateIdFromBrowsable(browsable, out uint certificateId))
                    certificateIds.Add(certificateId);
            }

            return certificateIds.ToArray();
        }

        /// <summary>
        /// Reads OpcCertificateId and parses its string form as uint. For example, "12" gives 12,
        /// while "-1", "abc", null or an empty row give false with certificateId left at 0.
        /// </summary>
        private static bool TryGetCertificateIdFromBrowsable(IBrowsable browsable, out uint certificateId)
        {
            certificateId = 0;

            if (browsable is IEmptyRowIdentifier)
                return false;

            object resultObj = browsable.PropertyContainer()["OpcCertificateId"].PropertyValue;

            if (resultObj != null && uint.TryParse(resultObj.ToString(), out uint value))
            {
                certificateId = value;
                return true;
            }

            return false;
        }

        internal static void EnableGlobalSecurity(IConfigObject configObject, bool isGlobalSecurityEnabled)
        {
            var sendData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            sendData.Name = PkiContainerCacheMethods.GenericMethodEnableGlobalSecurity;
            sendData.Arguments.Add(PkiContainerCacheArguments.Enable, isGlobalSecurityEnabled);
            configObject.BaseActions.CallMethod(sendData);
        }

        /// <summary>
        /// When the current object has no AcfPlcCertificateManager ACF, its parent is used if it
        /// has one. Otherwise the current object's ConfigObject is returned.
        /// </summary>
        internal static IConfigBase GetCertificateManagerObject(IConfigBase currentConfigObject)
        {
            if (currentConfigObject.AcfManager.GetAcfByName("AcfPlcCertificateManager") == null)
            {
                IConfigBase cmConfigObject = currentConfigObject.GetParent();
                if (cmConfigObject != null)
                    return cmConfigObject;
            }
            return currentConfigObject.ConfigObject;
        }

        /// <summary>
        /// Asks the CPU common module whether a master secret is configured. It returns true when
        /// no common module is found or when CallMethod reports failure, so only a successful call
        /// can yield false.
        /// </summary>
        internal static bool IsMasterSecretConfigured(IConfigBase module)
        {
            ICoreObject cpu = GetCpuCommon(module.ConfigObject.CoreObject);
            if (cpu != null)
            {
                IConfigBase cpuconfigObject = cpu.GetConfigObject();
                IMethodData methodData = cpuconfigObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "MasterSecretConfiguredGenericMethod";
                if (cpuconfigObject.BaseActions.CallMethod(methodData))
                    return (bool)methodData.ReturnValue;
            }
            return true;
        }
    }
}
