/*
 * Generates operator screens for controller technology objects. It places screen module types
 * imported from an axis library into an HMI device's folders, creates and connects the tags each
 * module needs, links module events to user scripts, and keeps a per-object recipe in step with
 * the connected tags. It also answers screen-module extender queries about which module types fit
 * a given object, filtering them by restrictions encoded in property names. Connect stores the
 * host objects and services and hooks the language-added and device-type-changed events, and
 * Disconnect undoes this. CreateScreenModules uses the fields currentScreenTOFolder,
 * currentTagToFolder and currentExistingTags as state for one call and clears them in its finally
 * block.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using System.Windows.Forms;
using System.Configuration;
using System.Runtime.InteropServices;
using MELBOURNE_Lib;
using MCOEMWorkbenchLib;
using MCOEMBasisESLib;


using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;

using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

using Siemens.Welrator.Hmi.Utah.Project;

using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Modules.ScreenModules;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.Recipe;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Scripting;
using Siemens.Welrator.Hmi.Utah.Text;

using Siemens.Welrator.Hmi.Utah.Library;

using Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Import;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

using Siemens.Welrator.Hmi.Utah.TIA.Simotion;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
    /// <summary>
    /// Most members work on the host objects stored by Connect. SimotionDevices, GetSimotionTos and
    /// GetObjectId dereference simotion without a check, so they need a prior Connect. The casts to
    /// UtahSnapIn in the screen-creation path also require the connected host object to be of that
    /// class.
    /// </summary>
    [ComVisible(false)]
    internal class ScreenModuleHandler : IScreenModuleExtender, IScreenModuleHandler, IOEMConnection
    {
        #region const
        /// <summary>
        /// Name of the property-interface category whose properties become tags connected to
        /// controller symbols. SearchCategory matches it as a substring of the lower-cased category
        /// name, so a category such as "SimotionAxisData" also qualifies.
        /// </summary>
        const string SIMOTIONCATEGORY       = "simotion";
        /// <summary>
        /// Separator inside property and event names. CreateConnectedTags turns it into "." for tag
        /// names, CreateFullName turns it into "\" for symbol paths, and SeparatePropertyName and
        /// ConnectEvents2Scripts split on it.
        /// </summary>
        const string separatorSimotionProperty = @"|";

        /// <summary>
        /// Category whose properties become internal tags without a controller connection. Their
        /// names take the form "name" or "name|Type".
        /// </summary>
        const string INTERNALSCATEGORY      = "internals";

        /// <summary>
        /// Category whose property names carry restrictions such as "Mode_GE_3".
        /// FilterScreenModuleTypes uses these restrictions to decide whether a module type fits a
        /// particular object.
        /// </summary>
        const string CONFIGDATACATEGORY     = "configdata";

        /// <summary>
        /// Operator tokens embedded in restriction property names. ParseConfigData tests them in
        /// the order listed here and uses the first one it finds anywhere in the name.
        /// </summary>
        const string operatorEqual          = "_EQ_";
        const string operatorNotEqual       = "_NE_";
        const string operatorGreaterThen    = "_GT_";
        const string operatorLessThen       = "_LT_";
        const string operatorGreaterEqual   = "_GE_";
        const string operatorLessEqual      = "_LE_";

        const string sqlAxName              = "(Container.Id='{0}') AND ObjName LIKE 'SimotionAxName' ";
        const string sqlDevName             = "(Container.Id='{0}') AND ObjName LIKE 'SimotionDeviceName' ";

        /// <summary>
        /// Library category names. The scripts category must contain at least one object, and the
        /// globals category must hold both "SimotionAxesGlobalScreens" and
        /// "SimotionAxesGlobalTags"; otherwise ImportGlobalsFromLibrary pastes nothing.
        /// </summary>
        const string SCRIPTCATEGORY         = "SimotionAxesScripts";
        const string GLOBALCATEGORY         = "SimotionAxesGlobals";

        /// <summary>
        /// Recipe subfolder created under the device's recipe folder. The language-added handler
        /// and the device-type-change check also look for a folder with this name.
        /// </summary>
        const string RECIPE_FOLDER          = "SimotionAxesRecipes";

        /// <summary>
        /// Placeholder tokens in event names. ConnectEvents2Scripts replaces them with the object
        /// name and its parent device name before passing the token list to the script.
        /// </summary>
        const string VARAXNAME              = "AxName";
        const string VARDEVNAME             = "DevName";
        #endregion
        #region Field-Members
        /// <summary>
        /// The same host object as simotion, cast to the integration interface. It stays null if
        /// the host does not implement that interface.
        /// </summary>
        private IOEMSimotionIntegration     simotionIntegration;
        private IOEMSimotion                simotion;
        private IManagerHost                managerHost;
        /// <summary>
        /// Set by Connect and cleared by Disconnect. RegisteredTypes, GetAvailableTypes and
        /// GetScreenModuleExtenderEntries return null while it is false.
        /// </summary>
        private bool                        connectedWithSimotion = false;

        /// <summary>
        /// Resolved in Connect. This object registers with it only when SupportExtenderService is
        /// true at that moment.
        /// </summary>
        private IScreenModuleExtenderService    extenderService = null;
        private ILibraryService                 libraryService  = null;

        /// <summary>
        /// Cached library path. It stays null until the file has been found, so the lookup repeats
        /// on every read while the file is missing.
        /// </summary>
        private string                      simotionLibraryFile  = null;
        /// <summary>
        /// Opened lazily by SimotionAxisLibrary. StartWizard closes it and resets it to null, so
        /// each wizard run finds or reopens the library afresh.
        /// </summary>
        private ILibrary                    simotionAxisLibrary = null;

        /// <summary>
        /// Tag folder for the object being processed. PrepareScreenCreation sets it and the
        /// tag-creating methods read it; it is valid only during one CreateScreenModules call.
        /// </summary>
        private IHmiFolder                  currentTagToFolder  = null;
        /// <summary>
        /// The exact delegate added in Connect is kept here so that Disconnect can remove that same
        /// delegate from the language collection event.
        /// </summary>
        private HmiObjectEventHandler       langAddedHandler    = null;

        /// <summary>
        /// The "DeviceTypeChanged" event object from the event manager. It is kept so that
        /// Disconnect can detach OnDeviceTypeChanged from it.
        /// </summary>
        private Siemens.Welrator.Hmi.Utah.Common.Services.IEvent newDeviceType = null;
        #endregion
        #region properties
        /// <summary>
        /// Maps each tag's full name to its handle for the current tag folder. CreateScreenModules
        /// reloads it before each module type, so tags made for earlier screens are reused instead
        /// of created twice.
        /// </summary>
        private Hashtable currentExistingTags = null;
        /// <summary>
        /// Screen folder for the object being processed. It is set by PrepareScreenCreation, read
        /// by getDeviceClientArea and CreateScreen, and cleared when CreateScreenModules finishes.
        /// </summary>
        private IHmiFolder currentScreenTOFolder = null;
        /// <summary>
        /// Display name from the resources. Name falls back to the type name while this is empty.
        /// </summary>
        string captionText = "";
        /// <summary>
        /// Default message shown when a device's new type no longer allows these screens.
        /// ReadAllResources replaces it with the localized resource text.
        /// </summary>
        string changeDeviceType = "Your new device type doesn\'t support the Simotion HMI-Screens";
        #endregion

        /// <summary>
        /// One filter instance shared by every MemberSelector query in this class.
        /// </summary>
        ExcludeFilter excludeAll = new ExcludeFilter(true, true, true);

        public ScreenModuleHandler()
        {
        }

        #region IScreenModuleExtender Members

        /// <summary>
        /// Returns the localized caption once ReadAllResources has filled it, otherwise the full
        /// type name.
        /// </summary>
        string IScreenModuleExtender.Name
        {
            get 
            {
                if (captionText == "")
                    return this.GetType().ToString();
                else
                    return captionText;
            }
        }

        /// <summary>
        /// Tells the extender framework that several entries may be selected at once.
        /// </summary>
        bool IScreenModuleExtender.MultiSelection
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the same list as RegisteredTypes, as an ArrayList, or null when not connected.
        /// </summary>
        IList IScreenModuleExtender.Attributes
        {
            get { return this.GetScreenModuleExtenderEntries(); }
        }

        /// <summary>
        /// Returning false means the framework offers no editor for these entries.
        /// </summary>
        bool IScreenModuleExtender.EditAttribute(Siemens.Welrator.Hmi.Utah.Modules.ScreenModules.ScreenModuleExtenderEntry entry)
        {
            return false;
        }

        /// <summary>
        /// Nothing needs to happen when an entry is connected to or disconnected from a module
        /// type.
        /// </summary>
        void IScreenModuleExtender.AttributeConnected(ScreenModuleExtenderEntry entry, IHmiScreenModuleType hmiSmt)
        {
        }

        void IScreenModuleExtender.AttributeDisconnected(ScreenModuleExtenderEntry entry, IHmiScreenModuleType hmiSmt)
        {
        }

        #endregion

        #region IScreenModuleHandler Members

        /// <summary>
        /// Returns the entries as a typed array, or null when not connected.
        /// GetScreenModuleExtenderEntries also returns null in that case, so the second null check
        /// covers it.
        /// </summary>
        ScreenModuleExtenderEntry[] IScreenModuleHandler.RegisteredTypes
        {
            get
            {
                if (!connectedWithSimotion)
                    return null;

                ArrayList modulTypes = this.GetScreenModuleExtenderEntries();
                if (modulTypes != null)
                    return (ScreenModuleExtenderEntry[])modulTypes.ToArray(typeof(ScreenModuleExtenderEntry));

                return null;
            }
        }

        /// <summary>
        /// Finds module types registered under the object type's name or its viName, merges them by
        /// Id and keeps those whose configdata restrictions hold for the given object. Returns null
        /// when disconnected, without an extender service, or for an unknown type; otherwise
        /// returns an array that may be empty.
        /// </summary>
        IHmiScreenModuleType[] IScreenModuleHandler.GetAvailableTypes(Guid simotionTo, Guid simotionToType)
        {
			Hashtable moduleTypes = new Hashtable(5);

			if (!((IOEMConnection)this).IsConnected || extenderService == null)
				return null;

			// An empty type info means the host does not know this type id, so no module type can
			// match it.
			BasisESTypeInfo type = this.simotion.GetBasisESTypeInfo(simotionToType);
			if (type.IsEmpty)
				return null;

			IHmiScreenModuleTypeManager screenModuleManager = null;
			if (managerHost != null)
				screenModuleManager = managerHost[TypeResolver.ScreenModuleType] as IHmiScreenModuleTypeManager;

			IHmiScreenModuleType currentModuleType = null;
			IHmiObjectHandleList moduleHandleList = null;

			if (screenModuleManager != null)
			{
                // Both searches write into the same table keyed by Id. A module type found under
                // both the name and the viName therefore appears only once.
                moduleHandleList = extenderService.FindModuleWith(screenModuleManager.Context, type.name);
				foreach (HmiObjectHandle currentHandle in moduleHandleList)
				{
					currentModuleType = currentHandle.GetHmiObject(screenModuleManager.Context) as IHmiScreenModuleType;
					if (currentModuleType != null && !moduleTypes.ContainsKey(currentModuleType.Id))
						moduleTypes.Add(currentModuleType.Id, currentModuleType);
				}

                moduleHandleList = extenderService.FindModuleWith(screenModuleManager.Context, type.viName);
				foreach (HmiObjectHandle currentHandle in moduleHandleList)
				{
					currentModuleType = currentHandle.GetHmiObject(screenModuleManager.Context) as IHmiScreenModuleType;
					if (currentModuleType != null && !moduleTypes.ContainsKey(currentModuleType.Id))
						moduleTypes.Add(currentModuleType.Id, currentModuleType);
				}
					

			}

			// Drops types whose restrictions fail for this particular object, such as a module
			// that needs a given mode value.
			Hashtable filteredTypes = this.FilterScreenModuleTypes(moduleTypes, simotionTo);

			// The array is sized to the filtered count, and the filter adds only non-null types,
			// so every slot is filled. The order follows Hashtable enumeration and is not defined.
			IHmiScreenModuleType[] availableTypes = new IHmiScreenModuleType[filteredTypes.Count];
			System.Collections.IEnumerator iEnum = filteredTypes.GetEnumerator();
			if (iEnum != null)
			{
				int i = 0;
				while (iEnum.MoveNext())
				{
					DictionaryEntry typesEntry = (DictionaryEntry)iEnum.Current;
					IHmiScreenModuleType hmiType = filteredTypes[typesEntry.Key] as IHmiScreenModuleType;
					if (hmiType != null)
					{
						availableTypes[i] = hmiType;
						++i;
					}
				}
			}

			return availableTypes;
        }

        /// <summary>The application setting that switches the technology object extender on ("true").</summary>
        private const string AppSettingKeyEnableSimotionTOExtender = "EnableSimotionTOExtender";

        /// <summary>
        /// Reads the setting on every access and compares it case-insensitively. For example "True"
        /// enables the extender, while a missing key, an empty value or "yes" leave it off.
        /// </summary>
        bool SupportExtenderService
        {
            get
            {
				string supportTOExtender = ConfigurationManager.AppSettings.Get(AppSettingKeyEnableSimotionTOExtender);
				if (supportTOExtender != null && supportTOExtender != string.Empty && supportTOExtender.ToLower() == "true")
				{
					return true;
				}
				return false;
            }
        }

        /// <summary>
        /// Keeps a type when it has no configdata category, or when every parsed restriction holds
        /// for the object. Types without restrictions are therefore always offered.
        /// </summary>
        private Hashtable FilterScreenModuleTypes(Hashtable moduleTypes, Guid simotionTo)
        {
            Hashtable filteredTypes = new Hashtable(moduleTypes.Count);

            System.Collections.IEnumerator iEnum = moduleTypes.GetEnumerator();
            if (iEnum != null)
            {
                while (iEnum.MoveNext())
                {
                    DictionaryEntry typesEntry = (DictionaryEntry)iEnum.Current;
                    IHmiScreenModuleType hmiType = moduleTypes[typesEntry.Key] as IHmiScreenModuleType;
                    if (hmiType != null)
                    {
                        IHmiPropertyInterfaceCategory configDataCategory = SearchCategory(hmiType, CONFIGDATACATEGORY);
                        if (configDataCategory == null || CheckConfigDatas(hmiType, configDataCategory, simotionTo))
							filteredTypes.Add(hmiType.Id, hmiType);
                    }
                }
            }

            return filteredTypes;
        }

        /// <summary>
        /// Turns each property name of the category into a restriction. Names without an operator,
        /// value or symbol are skipped, so a category holding only such names passes.
        /// </summary>
        private bool CheckConfigDatas(IHmiScreenModuleType moduleType, IHmiPropertyInterfaceCategory configDataCategory, Guid simotionTo)
        {
            ArrayList restrictionList = new ArrayList(3);

            IHmiObjectHandleList properties = configDataCategory.InterfaceProperties;
            System.Collections.IEnumerator iEnum = properties.GetEnumerator();
            HmiObjectHandle currentHandle = HmiObjectHandle.Empty;
            IHmiPropertyInterfaceProperty currentProperty = null;
            string              propertyName;
            // Replaced on each loop pass by ParseConfigData. The initial value is never evaluated.
            ConfigData          cd = new ConfigData();

            while (iEnum.MoveNext())
            {
                currentHandle = (HmiObjectHandle)iEnum.Current;
                currentProperty = currentHandle.GetHmiObject(((IHmiObject)moduleType).Context) as IHmiPropertyInterfaceProperty;
                propertyName = ((IHmiObject)currentProperty).Name;

                cd = ParseConfigData(propertyName);
                if (!cd.IsEmpty)
                    restrictionList.Add(cd);
            }

            bool legal = CheckRestrictions(simotionTo, (ConfigData[])restrictionList.ToArray(typeof(ConfigData)));
                
            return legal;
        }

        /// <summary>
        /// Returns true when there is nothing to check or no way to read symbols. Otherwise it
        /// evaluates restrictions in order and stops at the first that fails.
        /// </summary>
        private bool CheckRestrictions(Guid simotionTo, ConfigData[] restrictions)
        {
            if (restrictions == null || restrictions.GetLength(0) == 0 || simotionIntegration == null || simotionIntegration.SymbolHandler == null)
                return true;
            
            bool boResult = true;
            IOEMSymbolHandler symbolHandler = this.simotionIntegration.SymbolHandler;
            // The handle created here is released by DestroyHandler after the loop.
            INSInfo2 INSInfo = symbolHandler.CreateHandler();

            if (null == INSInfo)
                return true;

            // Only the symbol's value is requested, so a successful read yields a single-element
            // array.
            NS2_AttribId[] AttributeIDs = new NS2_AttribId[1];
            AttributeIDs[0] = NS2_AttribId.NS2_SYM_VALUE;

            for(int i=0; i < restrictions.GetLength(0) && boResult != false;++i)
            {
                // A failed read or comparison is swallowed and leaves boResult unchanged. An
                // unreadable symbol therefore never excludes a module type.
                try
                {
                    // Read Values from symbol
                    String symbolFullName = this.CreateFullName(simotionTo, restrictions[i].symbol);
                    // With object "Ax1" on device "Dev1" and symbol "Mode", the path becomes
                    // "\Dev1\TOS\Ax1\Mode".
                    object[] symVal = this.GetAttributes(symbolFullName, AttributeIDs, INSInfo);

                    // A restriction is decided only when exactly one value comes back. Any other
                    // result leaves it unchecked.
                    if (null != symVal && symVal.GetLength(0) == 1)
                        boResult = CheckRestriction(restrictions[i], symVal[0]);
                }
                catch(Exception)
                {
                }
            }

            symbolHandler.DestroyHandler(INSInfo);

            return boResult;
        }

        /// <summary>
        /// Asks the handler for the requested attributes through ref parameters. When the returned
        /// count is null, or the values are not an object array, this returns null.
        /// </summary>
        private object[] GetAttributes(string symbolFullName, NS2_AttribId[] AttributeIDs, INSInfo2 INSInfo)
        {
            object valueCount = null;
            object varValues = null;
            INSInfo.GetDescription(symbolFullName, null, AttributeIDs.Length, AttributeIDs, ref valueCount, ref varValues);
            if (null != valueCount)
                return varValues as object[];

            return null;
        }

        /// <summary>
        /// Compares a read value with one restriction. Only boxed Int32 and UInt32 values are
        /// compared; any other type, a restriction value that is not a number or does not fit the
        /// type, or an unknown operator all count as passing.
        /// </summary>
        private bool CheckRestriction(ConfigData restriction, object toValue)
        {
            if (restriction.IsEmpty || toValue == null)
                return true;

            bool legal = true;

            // Comparing the full type name means only int and uint are tested; short, long, float
            // and the like pass unchecked.
            string valueType = toValue.GetType().FullName;
            bool isInt = valueType == "System.Int32";
            bool isUInt = valueType == "System.UInt32";
            
            if (!isInt && !isUInt)
                return true;

            int iToValue = 0;
            uint uToValue = 0;
            if (isInt)
                iToValue = (int)toValue;
            else
                uToValue = (uint)toValue;

            // The restriction text is parsed in the same type as the read value. For example value
            // 3 (Int32) with "_GE_" and "5" gives 3 >= 5, which is false, so the module type is
            // dropped.
            int iRestriction = 0;
            uint uRestriction = 0;
            try
            {
                if (isInt)
                    iRestriction = Int32.Parse(restriction.symbolValue);
                else
                    uRestriction = UInt32.Parse(restriction.symbolValue);
            }
            catch(System.FormatException)
            {
                return true;
            }
            catch(System.OverflowException)
            {
                return true;
            }
            
            // The switch compares the operator string ordinally against the constants, so only the
            // exact tokens stored by ParseConfigData match.
            switch (restriction.operatorName)
            {
                case operatorEqual:
                    if (isInt)
                        legal = (iToValue == iRestriction);
                    else
                        legal = (uToValue == uRestriction);
                    break;
                case operatorNotEqual:
                    if (isInt)
                        legal = (iToValue != iRestriction);
                    else
                        legal = (uToValue != uRestriction);
                    break;
                case operatorGreaterThen:
                    if (isInt)
                        legal = (iToValue > iRestriction);
                    else
                        legal = (uToValue > uRestriction);
                    break;
                case operatorLessThen:
                    if (isInt)
                        legal = (iToValue < iRestriction);
                    else
                        legal = (uToValue < uRestriction);
                    break;
                case operatorGreaterEqual:
                    if (isInt)
                        legal = (iToValue >= iRestriction);
                    else
                        legal = (uToValue >= uRestriction);
                    break;
                case operatorLessEqual:
                    if (isInt)
                        legal = (iToValue <= iRestriction);
                    else
                        legal = (uToValue <= uRestriction);
                    break;
            }

            return legal;
        }

        /// <summary>
        /// Splits a name like "Mode _GT_ 5" into symbol "Mode", operator "_GT_" and value "5".
        /// Returns the ConfigData built from three empty strings when no operator is found or
        /// either side is blank after trimming.
        /// </summary>
        private ConfigData ParseConfigData(string propertyName)
        {
            ConfigData cd = new ConfigData(string.Empty, string.Empty, string.Empty);

            string foundOpName = string.Empty;
            int operatorIndex = -1;

            // The first operator in this list that occurs anywhere in the name wins, and IndexOf
            // returns its first position. In "A_EQ_B_GT_1", for example, "_EQ_" is chosen and the
            // value becomes "B_GT_1".
            if ((operatorIndex = propertyName.IndexOf(operatorEqual)) >= 0)
                foundOpName = operatorEqual;
            else if ((operatorIndex = propertyName.IndexOf(operatorNotEqual)) >= 0)
                foundOpName = operatorNotEqual;
            else if ((operatorIndex = propertyName.IndexOf(operatorGreaterThen)) >= 0)
                foundOpName = operatorGreaterThen;
            else if ((operatorIndex = propertyName.IndexOf(operatorLessThen)) >= 0)
                foundOpName = operatorLessThen;
            else if ((operatorIndex = propertyName.IndexOf(operatorGreaterEqual)) >= 0)
                foundOpName = operatorGreaterEqual;
            else if ((operatorIndex = propertyName.IndexOf(operatorLessEqual)) >= 0)
                foundOpName = operatorLessEqual;
            else
                return cd;

            string value = string.Empty;
            // The value starts right after the operator. For "Mode _GT_ 5" the operator sits at
            // index 5 with length 4, so the substring starts at 9 and, once trimmed, is "5".
            value = propertyName.Substring(operatorIndex + foundOpName.Length, propertyName.Length - (operatorIndex + foundOpName.Length));
            value = value.Trim();
            
            if (value == string.Empty)
                return cd;

            string symbol = string.Empty;
            symbol = propertyName.Substring(0, operatorIndex);
            symbol = symbol.Trim();

            if (symbol == string.Empty)
                return cd;

            return new ConfigData(symbol, foundOpName, value);
        }

        /// <summary>
        /// Lists HMI devices that have a connection to any controller device and whose device type
        /// allows these screens. Returns null without a connected tree handler or when no
        /// controller device list is available.
        /// </summary>
        string[] IScreenModuleHandler.GetHmiDevicesForTOScreens()
        {
            if (simotionIntegration == null || simotionIntegration.TreeHandler == null || !(simotionIntegration.TreeHandler as IOEMConnection).IsConnected)
                return null;

            ArrayList toDevices = new ArrayList(1);

            IHmiObject device = null;
            Type deviceType = null;
            IHmiObjects deviceMan = this.managerHost[TypeResolver.Device];
            bool isCorrect = false;

            // Union of the devices found across all controller devices. It is null when there are
            // no controller devices.
            string[] devices = GetAllConnectableHmiDevices();
            if (devices == null)
                return null;

            foreach (string currentdevice in devices)
            {
                device = deviceMan.GetHmiObject(currentdevice);
                if (device != null)
                {
                    deviceType = device.GetDeviceType();
                    if (deviceType != null)
                    {
                        isCorrect = false;
                        // Devices whose type lacks the property, or for which the lookup fails,
                        // count as not allowed.
                        isCorrect = DeviceAllowsToScreens(deviceType);
                        if (isCorrect) 
                            toDevices.Add(currentdevice);
                    }
                }
            }

            return (string[])toDevices.ToArray(typeof(string));
        }

        /// <summary>
        /// For one object, prepares its screen and tag folders and the global library objects,
        /// creates one screen per module type, syncs the recipe, and opens each screen in the
        /// editor. A NullReferenceException anywhere ends the run silently, and the shared per-run
        /// fields are always cleared.
        /// </summary>
        void IScreenModuleHandler.CreateScreenModules (string hmiDevice, string toName, string simotionDevice, IHmiScreenModuleType[] moduleTypes)
        {
			try {

				// The object is found by its name together with its parent device's name. An
				// unknown pair ends the run before anything is created.
				Guid selectedTO = this.GetObjectId(toName, simotionDevice);
				if (selectedTO == Guid.Empty)
					return;

				// The loop does not stop at the first match, so the last device with this text
				// wins. With no match, currentDevice stays null and the later steps fail into the
				// NullReferenceException catch.
				TreeItem[] aDevices = (this.simotion as UtahSnapIn).TreeHandler.ItemList.AllDevices;
				TreeItem currentDevice = null;
				int i;
				for (i = 0; i < aDevices.GetLength (0); i++)
					if (aDevices[i].InternationalText == hmiDevice)
						currentDevice = aDevices[i];

				this.PrepareScreenCreation (selectedTO, currentDevice);
				simotionIntegration.RefreshMemoryToolbar ();

				ArrayList createdScreens = new ArrayList ();

				Point l;
				// Computed once after PrepareScreenCreation has set currentScreenTOFolder, and
				// shared by all screens. l is always (0,0).
				Size clientArea = getDeviceClientArea (currentDevice, out l);

				for (i = 0; i < moduleTypes.GetLength (0); i++) {
					// Reloaded before each screen so that tags created for earlier module types
					// are found and reused rather than recreated.
					currentExistingTags = GetExistingTags (currentTagToFolder);
					IHmiObject screen = CreateScreen (selectedTO, moduleTypes[i], clientArea, l);
					if (screen != null)
						createdScreens.Add (screen);

					simotionIntegration.RefreshMemoryToolbar ();
				}

				// The recipe sync runs after all screens exist, so its entries cover the tags of
				// every module created in this call.
				CheckRecipe (selectedTO, currentDevice);

				// Created or already existing screens are each opened in the editor through the
				// "Project.ObjectEdit" command of the active project.
				foreach (IHmiObject currentScreen in createdScreens) {
					ObjectEditCommandArgs args = new ObjectEditCommandArgs ("Project.ObjectEdit", currentScreen, null);
					
					simotionIntegration.IntegratedUtahProjects.ActiveHmiProject.CommandRouter.DispatchCommand (this, args);
				}

				simotionIntegration.RefreshMemoryToolbar ();

			}
			catch (NullReferenceException) {
			}
			finally {
				// Clearing the per-run fields keeps a later call from picking up folders or tags
				// of the previous object.
				this.currentTagToFolder		= null;
				this.currentExistingTags	= null;
				this.currentScreenTOFolder	= null;
			}
		}

        string[] IScreenModuleHandler.SimotionDevices
        {
            get
            {
                // Returns the names of all instances the host lists for argument 3, in the order
                // the host gives them.
                Guid[] IDs = this.simotion.GetBasisESInstances(3);
                ArrayList simotionDevices = new ArrayList(1);

                for(int i=0; i < IDs.GetLength(0);++i)
                    simotionDevices.Add(this.simotion.GetObjectName(IDs[i]));

                return (string[])simotionDevices.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Returns the names of argument-2 instances whose parent device name equals
        /// simotionDevice. Each instance needs its own GetParentDevice call, which creates and
        /// releases a COM helper.
        /// </summary>
        string[] IScreenModuleHandler.GetSimotionTos(string simotionDevice)
        {
            ArrayList simotionTOs = new ArrayList(0);
            Guid[] IDs = this.simotion.GetBasisESInstances(2);
            for(int i=0; i < IDs.GetLength(0); ++i)
            {
                Guid deviceId = Guid.Empty;
                deviceId = ((IScreenModuleHandler)this).GetParentDevice(IDs[i]);
                string deviceName = this.simotion.GetObjectName(deviceId);
                if (deviceName == simotionDevice)
                {
                    string currentTO = this.simotion.GetObjectName(IDs[i]);
                    simotionTOs.Add(currentTO);
                }
            }

            return (string[])simotionTOs.ToArray(typeof(string));
        }

        /// <summary>
        /// Resolves the object and its type id, then delegates to GetAvailableTypes. Returns null
        /// for an unknown name pair.
        /// </summary>
        IHmiScreenModuleType[] IScreenModuleHandler.GetScreenModuleTypes(string simotionTo, string simotionDevice)
        {
            Guid to = this.GetObjectId(simotionTo, simotionDevice);
            if (to != Guid.Empty)
            {
                Guid toType = this.simotion.GetTypeId(to);
                return ((IScreenModuleHandler)this).GetAvailableTypes(to, toType);
            }

            return null;
        }

		/// <summary>
		/// Creates or finds the "&lt;device&gt;\&lt;object&gt;" subfolders under the device's
		/// screen and tag system folders, then pastes the library globals. The two subfolders
		/// become the per-run fields that the screen and tag methods read.
		/// </summary>
		private void PrepareScreenCreation(Guid simotionTo, TreeItem hmiDevice)
		{
			TreeItem screenFolderItem = (this.simotion as UtahSnapIn).TreeHandler.ItemList.GetSystemFolder(hmiDevice, "Siemens.Welrator.Hmi.Utah.GraphX.HmiScreen.Folder.System");
			this.currentScreenTOFolder = this.CreateSubFolder(simotionTo, screenFolderItem);

			TreeItem tagFolderItem = (this.simotion as UtahSnapIn).TreeHandler.ItemList.GetEnhancedSystemFolder(hmiDevice, "Siemens.Welrator.Hmi.Utah.Tag.HmiTag.Folder.System(0)");
			this.currentTagToFolder = this.CreateSubFolder(simotionTo, tagFolderItem);

			this.ImportGlobalsFromLibrary(hmiDevice, screenFolderItem, tagFolderItem);
		}

		/// <summary>
		/// Maps the full name of each tag directly inside tagFolder to its handle. When two tags
		/// share a full name, the first is kept. A null folder throws a NullReferenceException into
		/// CreateScreenModules' catch.
		/// </summary>
		private Hashtable GetExistingTags(IHmiFolder tagFolder)
		{
			Hashtable existingTags = new Hashtable(20);

			IHmiObjectManagerDataAccess tagDataAccess = this.managerHost[TypeResolver.Tag] as IHmiObjectManagerDataAccess;
			MemberSelector member = new MemberSelector(this.excludeAll, new ParentFilter(tagFolder.Handle), null);
			IList tags = DAHelper.LoadObjects(tagDataAccess, member, true);

			for (int i = 0; tags != null && i < tags.Count; ++i)
			{
				try
				{
					IHmiObject currentTag = tags[i] as IHmiObject;
					if (currentTag == null)
						continue;

					try
					{
						existingTags.Add(currentTag.FullName, currentTag.Handle);
					}
					catch (ArgumentException)
					{
						continue;
					}
				}
				catch (InvalidCastException)
				{
				}
			}

			return existingTags;
		}

		/// <summary>
		/// Keeps a recipe named "&lt;device&gt;_&lt;object&gt;", for example "Dev1_Ax1", in the
		/// device's recipe subfolder, creating the folder and recipe when missing. Entries are then
		/// matched to the connected tags of the object's tag folder: entries without a tag are
		/// removed, and each new tag gets an entry.
		/// </summary>
		private void CheckRecipe(Guid simotionTo, TreeItem parentDevice)
		{
			// The names are read before the managerHost check because they only need the host
			// object.
			Guid parentDeviceId = ((IScreenModuleHandler)this).GetParentDevice(simotionTo);
			string deviceName = this.simotion.GetObjectName(parentDeviceId);
			string to = this.simotion.GetObjectName(simotionTo);

			if (managerHost == null)
				return;

			IHmiObjects recipeManager = this.managerHost[TypeResolver.Recipe];
			IHmiObjects recipeDataManager = this.managerHost[TypeResolver.RecipeData];
			IHmiObjectManagerDataAccess entryDataAccess = this.managerHost[TypeResolver.RecipeEntry] as IHmiObjectManagerDataAccess;
			IHmiObjects entryManager = this.managerHost[TypeResolver.RecipeEntry];
			IHmiObjects folderManager = this.managerHost[TypeResolver.Folder];
			IHmiObjects symbolManager = this.managerHost[TypeResolver.HmiReadBasicObject];
			IHmiObjects enumManager = this.managerHost[TypeResolver.Enum];
			ITextManager textManager = this.managerHost[TypeResolver.TextObject] as ITextManager;

			string recipeName = deviceName + "_" + to;

			if (recipeManager == null || entryDataAccess == null || entryManager == null || symbolManager == null
				|| recipeDataManager == null || folderManager == null || enumManager == null || textManager == null)
				return;

			// Falls back to an empty list, so the display-text loop simply does nothing without
			// languages.
			IEnumerable languages = getLanguageCollection();
			if (languages == null)
				languages = new ArrayList();

			string recipeFolderPath = parentDevice.InternationalText + "\\HmiRecipeFolder\\" + RECIPE_FOLDER;

			IHmiObject recipeFolder = folderManager.GetHmiObject(recipeFolderPath);
			// The parent "HmiRecipeFolder" must exist. If it is missing, the
			// NullReferenceException reaches CreateScreenModules' catch.
			if (recipeFolder == null)
				recipeFolder = folderManager.CreateHmiObject(folderManager.GetHmiObject(parentDevice.InternationalText + "\\HmiRecipeFolder\\").Handle, RECIPE_FOLDER);

			IHmiRecipe recipe = null;
			IHmiObject existingRecipe = recipeManager.GetHmiObject(recipeFolderPath + "\\" + recipeName);
			if (existingRecipe == null)
			{
				// A freshly created recipe also gets one data record, "LoadAndSave". An existing
				// recipe is used as it is.
				recipe = recipeManager.CreateHmiObject(recipeFolder.Handle, recipeName, null, CopyOptions.Silent) as IHmiRecipe;
				if (recipe != null)
				{
					IHmiRecipeData recipeData = recipeDataManager.CreateHmiObject(((IHmiObject)recipe).Handle, "LoadAndSave") as IHmiRecipeData;
					if (recipeData != null)
						recipeData.Number = 99;
				}
			}
			else
				recipe = existingRecipe.BaseHmiObject as IHmiRecipe;

			if (recipe == null)
			{
				string msg = "Could neither find nor create recipe: " + RECIPE_FOLDER + recipeName;
				SystemDiagnosis.ErrorService.AddMessageToLogFile(this, new Exception(msg));
				return;
			}

			// Tags connected to the controller, without the "_next" helpers
			IHmiObjectCollection folderTags = currentTagToFolder.GetSubHmiObjects(TypeResolver.Tag);
			// Keyed by tag name. Internal tags made by CreateInternalTag carry an empty Connection
			// and therefore get no recipe entry.
			Hashtable connectedTags = new Hashtable(50);
			if (folderTags != null)
			{
				for (int i = 0; i < folderTags.Count; ++i)
				{
					IHmiTag currentTag = folderTags[i].BaseHmiObject as IHmiTag;
					if (currentTag != null && ((IHmiTagBase)currentTag).Connection != HmiObjectHandle.Empty
						&& !((IHmiObject)currentTag).Name.EndsWith("_next"))
						connectedTags.Add(((IHmiObject)currentTag).Name, currentTag);
				}
			}

			// Remove entries without a matching tag
			MemberSelector entrySelector = ParentSelector.Create(((IHmiObject)recipe).Handle, null);
			IList entries = DAHelper.LoadObjects(entryDataAccess, entrySelector, true);
			// Entries whose tag is gone are both deleted and destroyed; the remaining entries are
			// indexed by name for the add pass below.
			Hashtable existingEntries = new Hashtable(entries.Count + connectedTags.Count);
			for (int i = 0; i < entries.Count; ++i)
			{
				IHmiObject currentEntry = entries[i] as IHmiObject;
				if (connectedTags[currentEntry.Name] as IHmiTag == null)
				{
					currentEntry.Delete();
					currentEntry.Destroy();
				}
				else
					existingEntries.Add(currentEntry.Name, currentEntry);
			}

			// Add entries for new tags
			foreach (IHmiTag currentTag in connectedTags.Values)
			{
				// Tags that already have an entry keep it unchanged, including its default value
				// and texts.
				if (existingEntries[((IHmiObject)currentTag).Name] != null)
					continue;

				// The tag's symbol object supplies the name used below as the entry's display text
				// in every language.
				HmiObjectHandle symbolHandle = (HmiObjectHandle)((IPropertyAccess)currentTag)["Symbol"];
				IHmiObject symbol = symbolHandle.GetHmiObject(symbolManager);

				Hashtable entryParameters = new Hashtable();
				entryParameters.Add("Tag", ((IHmiObject)currentTag).Handle);

				// The default comes from the tag's start value. Without one, an enum tag takes the
				// first value its valid-values Hashtable enumerates, and other tags take "0". An
				// enum without valid values keeps null.
				string defaultValue = ((IHmiTagProps)currentTag).StartValue;
				if (defaultValue == null)
				{
					HmiObjectHandle dataType = (HmiObjectHandle)((IPropertyAccess)currentTag)["DataType"];
					if (dataType.HmiType == TypeResolver.Enum)
					{
						Hashtable validValues = (enumManager as IHmiEnumManager).GetValidValues(dataType);
						if (validValues != null && validValues.Count > 0)
						{
							IDictionaryEnumerator valueEnum = validValues.GetEnumerator();
							valueEnum.MoveNext();
							defaultValue = string.Format("{0}", valueEnum.Value);
						}
					}
					else
						defaultValue = "0";
				}
				entryParameters.Add("DefaultValue", defaultValue);

				// The entry is named after the tag and created under the recipe's base object,
				// with the tag handle and default value as parameters.
				IHmiObject newEntry = entryManager.CreateHmiObject(((IHmiObject)recipe).BaseHmiObject.Handle, ((IHmiObject)currentTag).Name, entryParameters, CopyOptions.Silent);

				HmiObjectHandle textHandle = (HmiObjectHandle)((IPropertyAccess)newEntry)["DisplayName"];
				IHmiText displayText = textManager.GetHmiObject(textHandle.Id) as IHmiText;
				// Languages that are null or have an empty name are skipped; every other language
				// gets the symbol name as text.
				foreach (IHmiObject currentLanguage in languages)
				{
					if (currentLanguage != null && currentLanguage.Name != "")
						displayText[currentLanguage.Name] = symbol.Name;
				}
			}
		}

		/// <summary>
		/// Imports the library module types and runs the wizard, logging any failure.
		/// OutOfMemoryException is rethrown. The axis library is closed and the library fields are
		/// reset afterwards, even when the first part failed.
		/// </summary>
		public void StartWizard (Guid simotionObject, Guid simotionType)
		{
			try {
				// The thrown exception only routes a failed preparation into the catch below,
				// which logs it.
				if (!this.PrepareScreenGeneration ())
					throw (new NullReferenceException());

				simotionIntegration.RefreshMemoryToolbar ();
				
				WizardStart wizard = new WizardStart(simotion);
				if (wizard != null)
				{
					wizard.DoRun ();
				}
			}
			catch (Exception exc) {
				SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Error, 0,
					MessageLevels.Error, "Create Simotion TO screens failed\n" + exc.ToString());

				if (exc is OutOfMemoryException)
					throw;
			}
			try {
				if (simotionAxisLibrary != null)
					simotionAxisLibrary.Delete();	// closes simotion axis library
			}
			catch (Exception exc) {
				SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Error, 0,
					MessageLevels.Info, "Close Simotion axis library failed\n" + exc.ToString());

				if (exc is OutOfMemoryException)
					throw;
			}
			// Resetting both fields makes the next run find the service and open the library
			// again.
			simotionAxisLibrary = null;
			libraryService = null;
		}



		/// <summary>
		/// Builds the path from the parent of the configured base directory plus a fixed relative
		/// library path, and caches it only when the file exists. For base "C:\App\bin" the parent
		/// is "C:\App"; a missing file is logged and yields null.
		/// </summary>
		private string SimotionLibraryFile
		{
			get
			{
				try {
					if (simotionLibraryFile == null)
					{
						IConfiguration config = null;
						config		= (IConfiguration)((IServiceProvider)UtahApplication.MainProjectContext).GetService(typeof(IConfiguration));
						string home	= config.BaseDirectory;
						System.IO.DirectoryInfo parent = System.IO.Directory.GetParent(home);
						string file = parent.FullName + "\\NortaVel flexible Support\\Libraries\\System-Libraries\\simotion_axes.wlf";
						if (System.IO.File.Exists(file))
							simotionLibraryFile = file;
						else
							throw new System.IO.FileNotFoundException(@"path");
					}
				}
				catch (Exception exc) {
					SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Error, 0,
						MessageLevels.Info, "Simotion axes library not installed\n" + exc.ToString());
					if (exc is OutOfMemoryException)
						throw;

					return null;
				}
				return simotionLibraryFile;
			}
		}

        /// <summary>
        /// Returns true only when the library is usable and there is an active project to import
        /// into. The cursor is restored on every return, including after caught errors.
        /// </summary>
        public bool PrepareScreenGeneration()
        {
            bool bOk = false;

            // The previous cursor is restored before each return. An OutOfMemoryException is
            // rethrown before that restore.
            Cursor  prevCursor       = Cursor.Current;
            Cursor.Current           = Cursors.WaitCursor;
            Cursor.Show();

            try
            {
				// A missing frame generator only produces a warning; preparation continues.
				if (this.simotionIntegration.FrameGenerator == null) {
					SystemDiagnosis.ErrorService.AddMessage (this, OutputChannels.Error, 0, 
						MessageLevels.Warning, "Could not start ToolboxService. Maybe there are no libraries available in this state"); 
				}
				else {
					((IDelayedStartUp)this.simotionIntegration.FrameGenerator).RecreateResources();
				}

				// Reading the property finds or opens the library. A null result is only logged
				// here; bOk stays false below.
				if (SimotionAxisLibrary == null) {
					SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Error, 0,
						MessageLevels.Info, "Simotion axis library not available");
				}

                // A library that opened in a bad state stops preparation with false.
                if (simotionAxisLibrary != null && simotionAxisLibrary.State != LibraryStates.StateOk)
                {
                    Cursor.Current = prevCursor;
                    return false;
                }

                // Module types are imported into the active project only; without one, the method
                // returns false.
                if (simotionAxisLibrary != null && simotionIntegration.IntegratedUtahProjects.ActiveHmiProject != null)
                {
                    ScreenModuleType.ImportTypeFromLibrary(simotionIntegration.IntegratedUtahProjects.ActiveHmiProject.Project, simotionAxisLibrary);
                    bOk = true;
                }
            }
            catch(Exception exc)
            {
                SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Warning, 0,
                    MessageLevels.Warning, "Import from axis library not complete. Maybe some TO screens missing\n" + exc.ToString());
                
                if (exc is OutOfMemoryException)
                    throw;
            }

            Cursor.Current = prevCursor;
            return bOk;
        }

        /// <summary>
        /// Resolved on first use and cached until StartWizard clears it.
        /// </summary>
        private ILibraryService LibService
        {
            get
            {
                if (libraryService == null)
                    libraryService = ((IServiceProvider)UtahApplication.MainProjectContext).GetService(typeof(ILibraryService)) as ILibraryService;
                
                return libraryService;
            }
        }

        /// <summary>
        /// Returns null when the library file is missing. Otherwise it reuses an opened library
        /// with the same exact path if its state is OK. If the library is not open, or is open with
        /// a bad state, it opens it as a system library. Errors while opening are logged and leave
        /// null.
        /// </summary>
        private ILibrary SimotionAxisLibrary
        {
            get
            {
				if (SimotionLibraryFile == null)
					return null;

                if (simotionAxisLibrary == null)
                {
                    try
                    {
						ICollection openedLibraries = null;
						if (LibService != null)
							openedLibraries = LibService.Libraries;
                        if (openedLibraries != null && openedLibraries.Count > 0)
                        {
                            foreach(ILibrary currentLib in openedLibraries)
                            {
                                if (currentLib.PathName == simotionLibraryFile)
                                {
                                    if (currentLib.State == LibraryStates.StateOk)
                                        simotionAxisLibrary = currentLib;
									else
										SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Error, 0,
											MessageLevels.Info, "Axis library already opened, but state not OK");
                                    break;
                                }
                            }
                        }
						else
							SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Warning, 0,
								MessageLevels.Warning, "No libraries opened");

                        // Also reached after an already opened copy was rejected for its state, so
                        // a second open is attempted in that case.
                        if (simotionAxisLibrary == null)
                            simotionAxisLibrary = LibService.Open(LibraryTypes.TypeSystem, simotionLibraryFile);
                    }
                    catch(Exception exc)
                    {
                        SystemDiagnosis.ErrorService.AddMessage(this, OutputChannels.Error, 0,
                            MessageLevels.Info, "Simotion axes library could not be opened\n" + exc.ToString());
                    }
                }
				return simotionAxisLibrary;
            }
        }

        /// <summary>
        /// Pastes the library's global tags and screens into the device's tag and screen system
        /// folders and its scripts into the script system folder, then renames copies that got a
        /// new name back to the library name. Any missing folder, script category or global object
        /// ends it before anything is pasted.
        /// </summary>
        private void ImportGlobalsFromLibrary(TreeItem parentDevice, TreeItem screenTreeItem, TreeItem tagTreeItem)
        {
            if (managerHost == null)
                return;

            IHmiObjects foldermanager = managerHost[TypeResolver.Folder];
            if (foldermanager == null)
                return;

            // When virtual memory is short, a garbage collection runs before, between and after
            // the large paste steps.
            if (foldermanager.Context.MemoryMonitor.CheckVirtualMemory()) 
                GC.Collect();

            TreeItem scriptTreeItem = (this.simotion as UtahSnapIn).TreeHandler.ItemList.GetSystemFolder(parentDevice, "Siemens.Welrator.Hmi.Utah.Scripting.HmiUserScript.Folder.System");
            IHmiFolder systemFolderForScripts = foldermanager.GetHmiObject(scriptTreeItem.ObjectID) as IHmiFolder;
            IHmiFolder systemFolderForScreens = foldermanager.GetHmiObject(screenTreeItem.ObjectID) as IHmiFolder;
            IHmiFolder tagFolder = foldermanager.GetHmiObject(tagTreeItem.ObjectID) as IHmiFolder;

            IHmiObjects scriptmanager = managerHost[TypeResolver.UserScript];
            if (systemFolderForScripts == null || systemFolderForScreens == null || tagFolder == null)
                return;


            // The scripts are fetched first; without them, the globals are not pasted either.
            ICollection scriptObjectsToPaste = getObjectsInCategory(this.SimotionAxisLibrary, SCRIPTCATEGORY);
            if (scriptObjectsToPaste == null || scriptObjectsToPaste.Count == 0)
                return;

            // Import Globals
            ILibraryObject globalScreenObject = null;
            ILibraryObject globalTagObject = null;
            ICollection globalObjectasToPaste = getObjectsInCategory(this.SimotionAxisLibrary, GLOBALCATEGORY);
            if (globalObjectasToPaste != null)
            {
                foreach(ILibraryObject currentObject in globalObjectasToPaste)
                {
                    if (currentObject.Name == "SimotionAxesGlobalScreens")
                        globalScreenObject = currentObject;
                    else if (currentObject.Name == "SimotionAxesGlobalTags")
                        globalTagObject = currentObject;
                }
            }

            if (globalScreenObject == null || globalTagObject == null)
                return;

            globalTagObject.PasteObjects (tagFolder, false, CopyModes.CopySpecial, CopyModes.SharedTags);

            globalScreenObject.PasteObjects(systemFolderForScreens, false, CopyModes.CopySpecial, CopyModes.SharedTags);

            if (foldermanager.Context.MemoryMonitor.CheckVirtualMemory()) 
                GC.Collect();

            // Import Skripts
            Hashtable scriptsToRename = new Hashtable();
            // For each script, a paste that produced exactly one object under a different name is
            // recorded. For example, library script "Move" pasted next to an existing "Move" might
            // arrive as "Move(1)", recorded as "Move" to "Move(1)".
            foreach(ILibraryObject currentObject in scriptObjectsToPaste)
            {
                try
                {
                    IList copiedObjects = currentObject.PasteObjects(systemFolderForScripts, false, // bool copyToSameName
                                                                     CopyModes.CopySpecial,
                                                                     CopyModes.CopySpecial);
                    if (copiedObjects != null && copiedObjects.Count == 1)
                    {
                        IHmiObject createdObject = ((HmiObjectHandle)copiedObjects[0]).GetHmiObject(scriptmanager);
                        if (createdObject != null && createdObject.Name != currentObject.Name)
                            scriptsToRename[currentObject.Name] = createdObject.Name;

                    }
                }
                catch (Utah.Project.ProjectModelException projectException)
                {
                    SystemDiagnosis.ErrorService.AddMessageToLogFile(this, projectException);
                }
            }
            IHmiObjectCollection collection = systemFolderForScripts.GetSubHmiObjects(TypeResolver.UserScript);
            // Continuing the example, the object still named "Move" is deleted and "Move(1)" is
            // renamed to "Move", so the library version replaces the older script.
            foreach(string currentObjectName in scriptsToRename.Keys)
            {
                IHmiObject newObject = null;

                foreach(IHmiObject currentObject in collection)
                {
                    if (currentObject.Name == currentObjectName)
                    {
                        newObject = currentObject;
                        break;
                    }
                }

                // The copy pasted under another name is renamed to the original, after deleting
                // the object that held that name.
                foreach(IHmiObject currentObject in collection)
                {
                    if (currentObject.Name == (string)scriptsToRename[currentObjectName] && currentObject.Name != currentObjectName)
                    {
                        if (newObject != null)
                            newObject.Delete();

                        currentObject.Name = currentObjectName;
                        newObject = currentObject;
                    }
                }
            }

            if (foldermanager.Context.MemoryMonitor.CheckVirtualMemory()) 
                GC.Collect();
        }
        
        /// <summary>
        /// Returns the objects of the first category whose name matches exactly, or null when the
        /// library has no categories or none matches.
        /// </summary>
        private ICollection getObjectsInCategory(ILibrary lib, string category)
        {
            ICollection categories = lib.Categories;
            if (categories == null || categories.Count == 0)
                return null;

            foreach(ILibraryCategory currentCategory in categories)
            {
                if (currentCategory.Name == category)
                    return currentCategory.LibraryObjects;
            }

            return null;
        }

		/// <summary>
		/// When a language is added, copies each recipe entry's reference display text into that
		/// language. It covers recipes in folders named like the recipe folder that sit directly
		/// under a system folder. Every exception is swallowed, so the event source never sees a
		/// failure.
		/// </summary>
		private void BaseTextManager_OnLanguageAdded(object sender, HmiObjectEventArgs args)
		{
			try
			{
				if (args.Object == null || args.Object.Name == "")
					return;

				if (this.managerHost == null)
					return;

				IHmiObjectManagerDataAccess folderDataAccess = this.managerHost[TypeResolver.Folder] as IHmiObjectManagerDataAccess;
				ITextManager textManager = this.managerHost[TypeResolver.TextObject] as ITextManager;

				if (folderDataAccess == null || textManager == null)
					return;

				IList recipeFolders = DAHelper.LoadObjects(folderDataAccess, new MemberSelector(excludeAll, new NameFilter(RECIPE_FOLDER), null));
				if (recipeFolders == null || recipeFolders.Count == 0)
					return;

				foreach (IHmiFolder currentFolder in recipeFolders)
				{
					// Folders with this name that are not directly under their system folder are
					// ignored.
					if (currentFolder.Parent.Id != currentFolder.GetSystemFolder().Id)
						continue;
					IHmiObjectCollection recipes = currentFolder.GetSubHmiObjects(TypeResolver.Recipe);
					if (recipes == null || recipes.Count == 0)
						continue;

                    foreach (IHmiObject currentObject in recipes)
					{
						IHmiRecipe recipe = currentObject.BaseHmiObject as IHmiRecipe;
						if (recipe == null)
							continue;

                        SortedList entries = recipe.Entries;
						foreach (IHmiRecipeEntry currentEntry in entries.Values)
						{
							HmiObjectHandle idHandle;
							// Entries without a readable DisplayName handle are skipped.
							try
							{
								idHandle = (HmiObjectHandle)currentEntry["DisplayName"];
							}
							catch
							{
								continue;
							}

							IHmiText hmiText = textManager.GetHmiObject(idHandle.Id) as IHmiText;
							if (hmiText == null)
								continue;
							hmiText[args.Object.Name] = hmiText.ReferenceText;
						}
					}
				}
			}
			catch
			{
			}
		}

		#endregion
			
        #region IOEMConnection Members
        /// <summary>
        /// Stores the host, its integration interface and manager host, reads the resources,
        /// registers with the extender service, and subscribes to the language and device-type
        /// events. A second call while connected does nothing. The flag is set before the remaining
        /// steps, so an exception in them is swallowed and the object stays marked connected.
        /// </summary>
        void IOEMConnection.Connect(IOEMSimotion simotion)
        {
			try {
				if (connectedWithSimotion)
					return;

				this.simotion				= simotion;
				this.simotionIntegration	= simotion as IOEMSimotionIntegration;
				this.connectedWithSimotion	= true;

				// ReadAllResources reads the host's language, so it must run after simotion is
				// set.
				this.ReadAllResources();

				// A host without the integration interface gives a NullReferenceException here,
				// which the catch swallows, leaving the later steps undone.
				this.managerHost = simotionIntegration.IntegratedUtahProjects.ManagerHost;

				this.extenderService = ((IServiceProvider)UtahApplication.MainProjectContext).GetService(typeof(IScreenModuleExtenderService)) as IScreenModuleExtenderService;
				if (extenderService != null && SupportExtenderService)
					extenderService.Register(this);

				ILanguageCollectionEvents textEvent = getLanguageCollection() as ILanguageCollectionEvents;
				if (textEvent != null)
				{
					langAddedHandler = new HmiObjectEventHandler(BaseTextManager_OnLanguageAdded);
					textEvent.LanguageCollectionEvents_ObjectAddedEvent += langAddedHandler;
				}

				IEventManager eventMgr = ((IServiceProvider)UtahApplication.MainProjectContext).GetService(typeof(IEventManager)) as IEventManager;
				newDeviceType = eventMgr["DeviceTypeChanged"];
				if (newDeviceType != null && eventMgr != null)
				{
					newDeviceType.Targets += new DeviceTypeChangeEventHandler(OnDeviceTypeChanged);
				}
			}
			catch(Exception) {
			}
        }

        /// <summary>
        /// Detaches everything Connect attached and clears all host and per-run fields.
        /// </summary>
        void IOEMConnection.Disconnect()
        {
            if (extenderService != null && SupportExtenderService)
                extenderService.UnRegister(this);

            // This must run before managerHost is cleared below, because getLanguageCollection
            // reads the text manager through it.
            ILanguageCollectionEvents textEvent = getLanguageCollection() as ILanguageCollectionEvents;
            if (textEvent != null && langAddedHandler != null)
            {
                textEvent.LanguageCollectionEvents_ObjectAddedEvent -= langAddedHandler;
                langAddedHandler = null;
            }

            if (newDeviceType != null)
            {
                // Removing a new delegate works because delegates with the same target and method
                // compare equal.
                newDeviceType.Targets -= new DeviceTypeChangeEventHandler(OnDeviceTypeChanged);
                newDeviceType = null;
            }

            extenderService = null;

            simotionIntegration = null;
            managerHost = null;
            simotion = null;
            currentTagToFolder = null;
            currentExistingTags = null;
            currentScreenTOFolder = null;

            connectedWithSimotion = false;
        }
 
        bool IOEMConnection.IsConnected
        {
            get { return connectedWithSimotion; }
        }
        #endregion

        /// <summary>
        /// Loads the caption and device-type message for the host's current language from resources
        /// whose base name is this type's full name. A failed lookup leaves both defaults in place.
        /// </summary>
        private void ReadAllResources()
        {
			ResourceManager rsmng = new ResourceManager(this.GetType().FullName, this.GetType().Assembly);
            System.Globalization.CultureInfo curSLang = simotion.CurrentSimotionLanguage;

            if (rsmng != null)
            {
                try
                {
					captionText			= rsmng.GetObject("ScreenModuleEditorCaptionText", curSLang) as string;
					changeDeviceType	= rsmng.GetObject("ChangeDeviceTypeNotSupported", curSLang) as string;
                }
                catch(Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns the first argument-2 instance named simotionTo whose parent device is named
        /// simotionDevice. For "Ax1" on "Dev1", an "Ax1" on "Dev2" is skipped. Null or empty names,
        /// or no match, give Guid.Empty.
        /// </summary>
        private Guid GetObjectId(string simotionTo, string simotionDevice)
        {
            if (simotionTo == null || simotionDevice == null || simotionTo == string.Empty || simotionDevice == string.Empty)
                return Guid.Empty;

            Guid[] aIDs = this.simotion.GetBasisESInstances (2);

            for(int i=0; i < aIDs.GetLength(0); ++i)
            {
                if (this.simotion.GetObjectName(aIDs[i]) == simotionTo)
                {
                    Guid deviceId = ((IScreenModuleHandler)this).GetParentDevice(aIDs[i]);
                    string deviceName = this.simotion.GetObjectName(deviceId);
                
                    if (deviceName == simotionDevice)
                        return aIDs[i];
                }
            }

            return Guid.Empty;
        }
        
        /// <summary>
        /// Creates a screen named after the module type's display name, with UsingTemplate set to
        /// false. Returns the base object, or null for a null module type.
        /// </summary>
        private IHmiObject CreateEmptyScreen(IHmiFolder parent, IHmiScreenModuleType modulType)
        {
            IHmiObject screen = null;
            IHmiObjects screenDataAccess = this.managerHost[TypeResolver.Screen];

            if (modulType != null)
            {
                Hashtable parameters = new Hashtable();
                parameters.Add("UsingTemplate", false);
                IHmiObject tmp = screenDataAccess.CreateHmiObject(parent.Handle, modulType.DisplayName, parameters);
                screen = tmp.BaseHmiObject;
            }

            return screen;
        }

        /// <summary>
        /// Returns the folder "&lt;systemFolder&gt;\&lt;device&gt;\&lt;object&gt;", reusing
        /// existing tree children found by text and creating the missing levels. The device level
        /// is named after the object's parent device from GetParentDevice. Any exception gives
        /// null.
        /// </summary>
        private IHmiFolder CreateSubFolder(Guid simotionTo, TreeItem systemFolder)
        {
            try
            {
                Guid hmiDeviceId = ((IScreenModuleHandler)this).GetParentDevice(simotionTo);
                string hmiDevice = this.simotion.GetObjectName(hmiDeviceId);

                string to = this.simotion.GetObjectName(simotionTo);

                IHmiFolder deviceFolder = null;
                TreeItem deviceFolderItem = null;
                TreeItem[] items = (this.simotion as UtahSnapIn).TreeHandler.ItemList.GetChildren(systemFolder);
                
                for (int i = 0; i < items.GetLength(0) && deviceFolderItem == null; ++i)
                {
                    if (items[i].Text == hmiDevice)
                        deviceFolderItem = items[i];
                }

                IHmiObjects folderManager= this.simotionIntegration.IntegratedUtahProjects.FolderManager;
               
                IHmiFolder systemFolderAsFolder = folderManager.GetHmiObject(systemFolder.ObjectID) as IHmiFolder;

                if (deviceFolderItem != null)
					deviceFolder = folderManager.GetHmiObject(deviceFolderItem.ObjectID) as IHmiFolder;
				else
					deviceFolder = folderManager.CreateHmiObject(systemFolderAsFolder.Handle, hmiDevice) as IHmiFolder;

                TreeItem toFolderItem = null;
				IHmiFolder toFolder = null;

				// A device folder created just now has no children, so the object folder is always
				// created in that case.
				if (deviceFolderItem != null)
				{
					items = (this.simotion as UtahSnapIn).TreeHandler.ItemList.GetChildren(deviceFolderItem);
					for (int i = 0; i < items.GetLength(0) && toFolderItem == null; ++i)
					{
						if (items[i].Text == to)
							toFolderItem = items[i];
					}
				}
				
				if (toFolderItem == null)
                    toFolder = folderManager.CreateHmiObject(deviceFolder.Handle, to) as IHmiFolder;
                else
                    toFolder = folderManager.GetHmiObject(toFolderItem.ObjectID) as IHmiFolder;
                    

                return toFolder;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Returns the first category of the module type's property interface whose lower-cased
        /// name contains the search text, or null if none does.
        /// </summary>
        private IHmiPropertyInterfaceCategory SearchCategory(IHmiScreenModuleType moduleType, string categorySearched)
        {
            IHmiPropertyInterfaceCategory searchedCategory = null;
            HmiObjectHandle propertyHandle = moduleType.PropertyInterface;
            IHmiPropertyInterface propertyInterface = propertyHandle.GetHmiObject(moduleType.Context) as IHmiPropertyInterface;

            IHmiObjectHandleList categories = propertyInterface.Categories;
            System.Collections.IEnumerator iEnum = categories.GetEnumerator();
            while(searchedCategory == null && iEnum.MoveNext())
            {
                HmiObjectHandle currentHandle = (HmiObjectHandle)iEnum.Current;
                IHmiPropertyInterfaceCategory currentCategory = currentHandle.GetHmiObject(moduleType.Context) as IHmiPropertyInterfaceCategory;
                string currentCategoryName = ((IHmiObject)currentCategory).Name;

                if (Filter(currentCategoryName, categorySearched))
                    searchedCategory = currentCategory;
            }

            return searchedCategory;
        }

        /// <summary>
        /// Only the category name is lower-cased, so the search text must already be lower case, as
        /// are all the constants and "axis" passed here.
        /// </summary>
        private bool Filter(string categoryName, string searchedCategory)
        {
            if (categoryName.ToLower().IndexOf(searchedCategory) >= 0)
                return true;
            
            return false;
        }

        /// <summary>
        /// With device "Dev1", object "Ax1" and property "Pos|Act", the string
        /// "|Dev1|TOS|Ax1|Pos|Act" becomes "\Dev1\TOS\Ax1\Pos\Act". Separators inside the property
        /// name also become backslashes.
        /// </summary>
        private string CreateFullName(Guid simotionTo, string propertyName)
        {
            Guid parentDeviceId = ((IScreenModuleHandler)this).GetParentDevice(simotionTo);
            string parentDevice = this.simotion.GetObjectName(parentDeviceId);

            string to = this.simotion.GetObjectName(simotionTo);

            string fullname = separatorSimotionProperty + parentDevice + separatorSimotionProperty + "TOS" + separatorSimotionProperty + to + separatorSimotionProperty + propertyName;

            fullname = fullname.Replace(separatorSimotionProperty, "\\");

            return fullname;
        }

        /// <summary>
        /// Builds one entry per argument-1 type whose name contains "axis" in any case, followed by
        /// one entry per distinct viName. For types "PosAxis" and "DriveAxis" that share viName
        /// "VI_A", this gives PosAxis, DriveAxis, VI_A. Returns null when not connected.
        /// </summary>
        private ArrayList GetScreenModuleExtenderEntries()
        {
            if (!connectedWithSimotion)
                return null;

            ArrayList entries = new ArrayList(20);
            BasisESTypeInfo[] aTypeInfos = this.simotion.GetBasisESTypeInfos(1);

            int allTypesCount=aTypeInfos.GetLength(0);
            int i;
            for (i = 0; i < allTypesCount; i++)
            {
                BasisESTypeInfo current = aTypeInfos[i];
                if ( Filter(current.name, "axis") )
                    entries.Add(current);
            }

            // Keys are the viNames themselves, so a viName shared by several types yields one
            // entry. Null viNames are left out.
            Hashtable viTypes = new Hashtable(5);
            int currentSize = entries.Count;
            
            for ( i=0; i < currentSize;++i)
            {
                BasisESTypeInfo current = (BasisESTypeInfo)entries[i];
                if (current.viName != null && !viTypes.Contains(current.viName))
                    viTypes.Add(current.viName, current.viName);
            }

            ArrayList defaultEntries = new ArrayList(15);
            currentSize = entries.Count;
            for ( i=0; i < currentSize;++i)
            {
                BasisESTypeInfo current = (BasisESTypeInfo)entries[i];
                ScreenModuleExtenderEntry entry = new ScreenModuleExtenderEntry(
                    this, current.name, current.name);
                defaultEntries.Add(entry);
            }

            // viName entries follow Hashtable order, which is not defined, and always come after
            // the type-name entries.
            ArrayList viEntries = new ArrayList(5);
            System.Collections.IEnumerator iEnum = viTypes.GetEnumerator();
            if (iEnum != null)
            {
                while (iEnum.MoveNext())
                {
                    DictionaryEntry theEntry = (DictionaryEntry)iEnum.Current;
                    string viName = theEntry.Key as string;
                    if (viName != null)
                    {
                        ScreenModuleExtenderEntry entry = new ScreenModuleExtenderEntry(this, viName, viName);
                        viEntries.Add(entry);
                    }
                }
            }
            defaultEntries.AddRange(viEntries);

            return (defaultEntries);
        }

        /// <summary>
        /// Searches by the last path segment, then returns the first hit whose full name contains
        /// the whole path. For "...\Dev1\Ax1\Jog" the search is for "Jog". Returns null without a
        /// data-access manager or a hit.
        /// </summary>
        private IHmiObject ExistsHmiObjectInProject(string path, Type hmiType)
        {
            IHmiObjectManagerDataAccess managerDataAccess = this.managerHost[hmiType] as IHmiObjectManagerDataAccess;
            if (managerDataAccess == null)
                return null;

            string searchedObject = path.Substring((path.LastIndexOf(@"\") + 1));
            MemberSelector member = new MemberSelector(this.excludeAll, 
                new NameFilter(searchedObject), null);
            IList objects = DAHelper.LoadObjects(managerDataAccess, member, true);

            if (objects != null && objects.Count != 0)
            {
                foreach(IHmiObject currentObject in objects)
                {
                    if (0 <= currentObject.FullName.IndexOf(path))
                        return currentObject;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Returns null instead of an empty collection, so callers test only for null.
        /// </summary>
        private IHmiObjectCollection getLanguageCollection()
        {
            if (this.managerHost == null)
                return null;

            ITextManager textMan = this.managerHost[TypeResolver.TextObject] as ITextManager;
            if (textMan == null)
                return null;

            IHmiObjectCollection languages = textMan.LanguageCollection;
            if (languages == null || languages.Count == 0)
                return null;
            
            return languages;
        }

        private string[] GetConnectableHmiDevices(string simotionCpu)
        {
            if (simotionCpu == null || simotionCpu == string.Empty)
                return null;

            Hashtable knownDevices = new Hashtable(5);

            return GetConnectableHmiDevices(ref knownDevices, simotionCpu);
        }

        /// <summary>
        /// The same knownDevices table is passed to every call, keyed by device id. Each call
        /// therefore returns all devices found so far, and the last result holds the union. With no
        /// controller devices, null is returned.
        /// </summary>
        private string[] GetAllConnectableHmiDevices()
        {
            string[] simotionCpus = ((IScreenModuleHandler)this).SimotionDevices;
            if (simotionCpus == null)
                return null;

            Hashtable knownDevices = new Hashtable(5);

            string[] devices = null;
            for (int i = 0; i < simotionCpus.Length; ++i)
            {
                devices = GetConnectableHmiDevices(ref knownDevices, simotionCpus[i]);
            }

            return devices;
        }

        /// <summary>
        /// Adds the HMI devices of matching connections to knownDevices, keyed by device id, and
        /// returns all collected names. A device that is already known is kept once. Null arguments
        /// throw ArgumentException; a missing manager host or connection manager gives null.
        /// </summary>
        private string[] GetConnectableHmiDevices(ref Hashtable knownDevices, string simotionCpu)
        {
            string msg;
            if (knownDevices == null || simotionCpu == null)
            {
                msg = "Invalid use of method GetConnectableHmiDevices()";
                throw new ArgumentException(msg);
            }

            if (this.managerHost == null)
                return null;

            IHmiObjectManagerDataAccess connectionManager = this.managerHost[TypeResolver.Connection] as IHmiObjectManagerDataAccess;
            if (connectionManager == null)
                return null;
            
            // Single quotes are doubled for the filter literal, so a name like "Cpu'1" becomes
            // 'Cpu''1'.
            string sqlPartner = "(Partner LIKE '" + simotionCpu.Replace("'", "''") + "') AND (Active = 0) AND (Visible = 0)";
            MemberSelector member = new MemberSelector(this.excludeAll , new StringFilter(sqlPartner), null);
            IList connections = DAHelper.LoadObjects (connectionManager, member);

            if (connections != null && connections.Count > 0)
            {
                string devicename;
                Guid deviceid;

                foreach (IHmiObject connection in connections)
                {
                    devicename = connection.BaseHmiObject.Device.DisplayNameLocalized;
                    deviceid = ((ICachedObject)connection.BaseHmiObject.Device).Id;
                    try
                    {
                        knownDevices.Add (deviceid, devicename);
                    }
                    catch (ArgumentException) {}

                }
            }

            string[] toDevices = new string[knownDevices.Values.Count];
            knownDevices.Values.CopyTo (toDevices, 0);

            return toDevices;
        }


        /// <summary>
        /// Asks the device type's proxy for "Simotion_AllowTOScreens". A null type, no proxy, or
        /// any result other than Success gives false; otherwise the value is cast to bool.
        /// </summary>
        private bool DeviceAllowsToScreens(Type deviceType)
        {
            if (deviceType == null)
                return false;

            IDeviceTypeService deviceTypeService = null;
            
            deviceTypeService = ((IServiceProvider)UtahApplication.MainProjectContext).GetService(typeof (IDeviceTypeService)) as IDeviceTypeService;

            IHmiDeviceProxy proxy = (IHmiDeviceProxy)deviceTypeService.GetDeviceTypeProxy(deviceType);
            if (proxy == null)
                return false;

            object result = null;
            Siemens.Welrator.Hmi.Utah.Common.Base.PropertyResults flags = Siemens.Welrator.Hmi.Utah.Common.Base.PropertyResults.NoPropertyFound;
            result = proxy.GetProperty("Simotion_AllowTOScreens", out flags, true);

            if (PropertyResults.Success != flags)
                return false;

            return (bool)result;
        }

        /// <summary>
        /// When a device's new type disallows these screens and its recipe system folder holds the
        /// recipe subfolder, one error message is reported. Nothing is deleted or changed.
        /// </summary>
        private void OnDeviceTypeChanged(object sender, DeviceTypeChangeEventArgs args)
        {
            if (managerHost == null)
                return;

			if (!DeviceAllowsToScreens(args.NewDeviceTypeInfo.DeviceType))
			{
				IHmiObjects recipeManager = this.managerHost[TypeResolver.Recipe];
                IHmiObjects folderManager = this.managerHost[TypeResolver.Folder];

                if (folderManager == null || recipeManager == null)
                    return;


                IHmiFolder systemFolderForRecipes = recipeManager.GetDefaultSystemFolder(args.DeviceHmiObject) as IHmiFolder;
                
                IHmiObjectCollection subObjectCollection = systemFolderForRecipes.GetSubHmiObjects(TypeResolver.Folder);
                foreach (IHmiObject currentObject in subObjectCollection)
                {
                    if (currentObject.Name == RECIPE_FOLDER)
                    {
						IntegrationHelper.AddMessage (this, 0, MessageLevels.Error, changeDeviceType);
                        break;
                    }
                }
			}
		}
		#region helper-methods


        /// <summary>
        /// Starts from the device's screen size and subtracts the overview picture height and the
        /// navigation control's height or width, depending on its dock side. Each early exit
        /// returns the size reached so far, and Location is always (0,0).
        /// </summary>
        private Size getDeviceClientArea(TreeItem parentDevice, out Point Location)
        {
            Size size = Size.Empty;
            Location = new Point(0,0);
            IDeviceManager device  = this.managerHost[TypeResolver.Device] as IDeviceManager;
            IScreenManager screen = this.managerHost[TypeResolver.Screen] as IScreenManager;
            IHmiObjects   navObject = this.managerHost[TypeResolver.ScreenNavObject];

            if (this.currentScreenTOFolder == null || device == null || navObject == null || screen == null)
            {
                return size;
            }
            // The device is found through the device number of the current screen folder, so
            // PrepareScreenCreation must have run.
            int deviceNr = this.currentScreenTOFolder.DeviceNumber;
            IHmiDevice hmiDevice = device.GetDevice(deviceNr) as IHmiDevice;
            if (hmiDevice == null)
                return size;
            size = hmiDevice.ScreenSize;

            Screen_Layout result = new Screen_Layout();
            bool resultOk = false;
            try
            {

                Screen_Layout[] myLayout = hmiDevice.GetTrueLayoutInfo();
                // A layout is used only when its resolution equals the screen size exactly;
                // without one, the full screen size is returned.
                foreach (Screen_Layout layout in myLayout)
                {
                    if (layout.Resolution == size)
                    {
                        result = layout;
                        resultOk = true;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile(this, exc);
                return size;
            }

            if (!resultOk)
                return size;

            IPropertyTable overViewPicture = screen.GetOverviewPicture(hmiDevice) as IPropertyTable;
            if (overViewPicture != null)
                size.Height -= ((Size)overViewPicture["Size"]).Height;

            IHmiObject defaultScreenNavigation = navObject.GetHmiObject(hmiDevice.Handle, "ScreenNavigation");
            if (defaultScreenNavigation == null)
                return size;
            IPropertyAccess propertyAccess = (IPropertyAccess)defaultScreenNavigation;

            // Without an added navigation control, only the overview picture height is subtracted.
            bool addNaviCtrl = (bool)propertyAccess["AddNavigationControl"];
            if (!addNaviCtrl)
                return size;

            bool bAdaptSoftKeyDimensions = (bool)propertyAccess["AdaptSoftKeys"];
            DockStyle dock = (DockStyle)propertyAccess["Dock"];
            int rows = (int)propertyAccess["Rows"];
            int columns = (int)propertyAccess["Columns"];
            int height;
            int width;
            // With adapted soft keys, a 32x32 pictogram in 1 row and 6 columns gives height 32+8+2
            // = 42 and width 192+8 = 200.
            if (bAdaptSoftKeyDimensions && result.PictogramSize != Size.Empty)
            {
                height = result.PictogramSize.Height * rows + 0x8 + 2;
                width = result.PictogramSize.Width * columns + 0x8;
            }
            else if (result.ButtonSize != Size.Empty)
            {
                // Button sizes are simply multiplied: 60x40 buttons in 2 rows and 8 columns give
                // height 80 and width 480.
                height = result.ButtonSize.Height * rows;
                width = result.ButtonSize.Width * columns;
            }
            else
            {
                // Without pictogram or button sizes the key size comes from the screen; e.g. 4
                // rows gives halfRows = 2, divisor 6, so a 480-high screen yields 80, capped at 75*4 =
                // 300 and raised to at least 40.
                int halfRows = rows / 2;
                // halfRows is capped at 7 so the divisor 8 - halfRows stays at least 1; for rows between 2
                // and 15 it is between 1 and 7, and for 16 or more rows it is 7, giving a
                // divisor of 1.
                if (halfRows > 7)
                {
                    halfRows = 7;
                }
                int heightDivisor = 8 - halfRows;
                Size size2 = hmiDevice.ScreenSize;
                height = System.Math.Abs(size2.Height / heightDivisor);
                height = System.Math.Min(75 * rows, height);
                height = System.Math.Max(40, height);
                // Same rule for columns: 5 columns give halfColumns 2 and divisor 6, so an
                // 800-wide screen yields 133, within 75*5 = 375 and above 40.
                int halfColumns = columns / 2;
                if (halfColumns > 7)
                {
                    halfColumns = 7;
                }
                int widthDivisor = 8 - halfColumns;
                width = System.Math.Abs(hmiDevice.ScreenSize.Width / widthDivisor);
                width = System.Math.Min(75 * columns, width);
                width = System.Math.Max(40, width);
            }
            // Top or Bottom docking reduces the height, Left or Right the width; for example a
            // 640x480 screen with an 80-high bottom bar becomes 640x400. Other dock styles leave
            // the size unchanged.
            switch (dock)
            {
                case DockStyle.Top:
                case DockStyle.Bottom:
                    {
                        size.Height -= height;
                        break;
                    }
                case DockStyle.Left:
                case DockStyle.Right:
                    {
                        size.Width -= width;
                        break;
                    }
            }
            return size;
        }

        /// <summary>
        /// Returns an existing screen at "&lt;screen folder&gt;\&lt;display name&gt;" unchanged,
        /// without touching its tags or scripts. Otherwise it creates the screen, adds one module
        /// instance, fits it to the client area, and creates its connected tags, internal tags and
        /// script links. A NullReferenceException gives null.
        /// </summary>
        private IHmiObject CreateScreen(Guid simotionTo, IHmiScreenModuleType modulType, Size clientArea, Point Location)
        {
			if (modulType == null)
				return null;

			string path = currentScreenTOFolder.FullName + @"\" + modulType.DisplayName;
			IHmiObject  existingScreen = ExistsHmiObjectInProject(path, TypeResolver.Screen);
			if (existingScreen != null)
				return existingScreen;

			try
			{
				IHmiObject screen = CreateEmptyScreen(currentScreenTOFolder, modulType);
				IHmiScreen     hmiScreen = screen as IHmiScreen;
				if (hmiScreen != null)
				{
					IHmiScreenModuleView myScreenModule = modulType.AddInstanceInScreen(hmiScreen) as IHmiScreenModuleView;

					if (myScreenModule != null)
					{
						Size screenSize = clientArea;

						// An empty client area, from an early exit in getDeviceClientArea, falls
						// back to the screen's own device size.
						if (clientArea.IsEmpty)
							screenSize = hmiScreen.ScreenDeviceSize;

						// Each dimension is reduced only when too big: area 640x400 with module
						// 800x300 gives 640x300.
						if (screenSize.Height < myScreenModule.Size.Height || screenSize.Width < myScreenModule.Size.Width)
						{
							int height = Math.Min(screenSize.Height, myScreenModule.Size.Height);
							int width = Math.Min(screenSize.Width, myScreenModule.Size.Width);
							myScreenModule.Size = new Size(width, height);
						}

						myScreenModule.UpdateEs2RtInformation();

                        CreateConnectedTags(simotionTo, modulType, myScreenModule);

                        CreateInternalTags(modulType, myScreenModule);

						ConnectEvents2Scripts(simotionTo, modulType, myScreenModule);

						return hmiScreen as IHmiObject;
					}
				}
				return null;
			}
			catch (NullReferenceException)
			{
				return null;
			}
        }

        /// <summary>
        /// Creates a COM helper for each call and releases it in finally. Any failure leaves
        /// Guid.Empty.
        /// </summary>
        Guid IScreenModuleHandler.GetParentDevice(Guid simotionTO)
        {
            Guid parentDevice = Guid.Empty;

            OEMTOOLSLibClass oemTools = null;

            try
            {

                oemTools = new OEMTOOLSLibClass();
                oemTools.FindFatherDevice(this.simotion.OEMSnapInHost, simotionTO, ref parentDevice);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (oemTools != null)
                {
                    Marshal.ReleaseComObject(oemTools);
                    oemTools = null;
                }
            }

            return parentDevice;
        }

        #endregion

        /// <summary>
        /// For each property in the simotion category, reuses or creates the tag
        /// "&lt;object&gt;.&lt;property&gt;" and connects it to the module property. New symbol
        /// tags get the symbol's current value as start value. When no symbol tag can be created,
        /// an internal tag with that name is made instead. A NullReferenceException ends the loop
        /// silently.
        /// </summary>
        private void CreateConnectedTags(Guid simotionTo, IHmiScreenModuleType modulType, IHmiScreenItem moduleInstance)
        {
			try {
				IHmiPropertyInterfaceCategory interfaceCategory = SearchCategory(modulType, SIMOTIONCATEGORY);
				if (interfaceCategory == null)
					return;

				IHmiObjectHandleList  filteredProperties = interfaceCategory.InterfaceProperties;
				System.Collections.IEnumerator iEnum = filteredProperties.GetEnumerator();
								
				IOEMSymbolHandler symbolHandler = this.simotionIntegration.SymbolHandler;
				// INSInfo may be null; then only the start value read is skipped. The handler is
				// destroyed after the loop, as in CheckRestrictions.
				MELBOURNE_Lib.INSInfo2 INSInfo = symbolHandler.CreateHandler();

				NS2_AttribId[] AttributeIDs = new NS2_AttribId[1];
				AttributeIDs[0] = NS2_AttribId.NS2_SYM_VALUE;
				IHmiObjects tagManager = this.managerHost[TypeResolver.Tag];

				while(iEnum.MoveNext())
				{
					HmiObjectHandle currentHandle = (HmiObjectHandle)iEnum.Current;
					IHmiPropertyInterfaceProperty currentProperty = currentHandle.GetHmiObject(modulType.Context) as IHmiPropertyInterfaceProperty;
					string propertyName = ((IHmiObject)currentProperty).Name;
					
					string simotionA = this.simotion.GetObjectName(simotionTo);

					// Object "Ax1" with property "Pos|Act" gives tag name "Ax1.Pos.Act". It is
					// looked up as "<tag folder>\Ax1.Pos.Act" in the current tag map.
					string tagName = simotionA + "." + propertyName.Replace(separatorSimotionProperty, ".");

					HmiObjectHandle connectionTag = HmiObjectHandle.Empty;
					if (currentExistingTags.Contains(currentTagToFolder.FullName + "\\" + tagName))
						connectionTag = (HmiObjectHandle)currentExistingTags[currentTagToFolder.FullName + "\\" + tagName];

					if (connectionTag == HmiObjectHandle.Empty)
					{
						string fullName = this.CreateFullName(simotionTo, propertyName);

						connectionTag = this.CreateTag(currentTagToFolder, fullName);

						if (connectionTag == HmiObjectHandle.Empty)
						{
							try
							{
								// The tag name has no "|" left, so CreateInternalTag makes an Int
								// tag named, for example, "Ax1.Pos.Act".
								connectionTag = this.CreateInternalTag(currentTagToFolder, tagName);
							}
							catch (ArgumentException)
							{
								continue;
							}
						}
						else if (INSInfo != null)
						{
							// Try to get the current TO-Value
							try
							{
								object[] attrs = this.GetAttributes(fullName, AttributeIDs, INSInfo);
								if (attrs != null && attrs.GetLength(0) == 1 && attrs[0] != null)
								{
									IHmiTag tacho = connectionTag.GetHmiBaseObject(tagManager as IBaseHmiObjects) as IHmiTag;
									if (tacho != null)
									{
										// Float and double values are written with round-trip
										// formatting in the invariant culture, so 0.1f becomes
										// "0.1" with a dot. Other values use their own ToString.
										string strValue = attrs[0].ToString();
										if (attrs[0] is float)
											strValue = ((float)attrs[0]).ToString("R", System.Globalization.CultureInfo.InvariantCulture);
										else if (attrs[0] is double)
											strValue = ((double)attrs[0]).ToString("R", System.Globalization.CultureInfo.InvariantCulture);

										(((IHmiObject)tacho).BaseHmiObject as IHmiTagProps).StartValue = strValue;
									}
								}
							}
							catch (Exception exc)
							{
								SystemDiagnosis.ErrorService.AddMessageToLogFile(this, exc);
							}
						}
					}
					if (connectionTag != HmiObjectHandle.Empty)
						ConnectTagAndProperty(connectionTag, currentProperty, moduleInstance);
				}
				if (INSInfo != null)
					symbolHandler.DestroyHandler(INSInfo);
			}
			catch (NullReferenceException)
			{
			}
        }

        /// <summary>
        /// For each property in the internals category, reuses the tag with the name part of
        /// "name|Type" or creates an internal tag of that type, then connects it to the property.
        /// Property names that cannot be split are skipped.
        /// </summary>
        private void CreateInternalTags(IHmiScreenModuleType modulType, IHmiScreenItem moduleInstance)
        {
			try {
				IHmiPropertyInterfaceCategory internalsCategory = this.SearchCategory(modulType, INTERNALSCATEGORY);
				if (internalsCategory == null)
					return;
			
				IHmiObjectHandleList  filteredProperties = internalsCategory.InterfaceProperties;
				System.Collections.IEnumerator iEnum = filteredProperties.GetEnumerator();

				while(iEnum.MoveNext())
				{
					HmiObjectHandle currentHandle = (HmiObjectHandle)iEnum.Current;
					IHmiPropertyInterfaceProperty currentProperty = currentHandle.GetHmiObject(modulType.Context) as IHmiPropertyInterfaceProperty;
					string propertyName = ((IHmiObject)currentProperty).Name;
					string tagName, tagType;

					try
					{
						// This checks the name and yields the lookup name. For example "a|b|c"
						// throws and is skipped, while "Counter|DInt" looks up "Counter".
						SeparatePropertyName(propertyName, out tagName, out tagType);
					}
					catch (ArgumentException)
					{
						continue;
					}

					HmiObjectHandle connectionTag = HmiObjectHandle.Empty;
					if (currentExistingTags.Contains(currentTagToFolder.FullName + "\\" + tagName))
						connectionTag = (HmiObjectHandle)currentExistingTags[currentTagToFolder.FullName + "\\" + tagName];

					if (connectionTag == HmiObjectHandle.Empty)
					{
						try
						{
							// The full property name is passed so that CreateInternalTag can split
							// it again and read the type part.
							connectionTag = this.CreateInternalTag(currentTagToFolder, propertyName);
						}
						catch (ArgumentException)
						{
							continue;
						}
					}
			
					if (connectionTag != HmiObjectHandle.Empty)
						ConnectTagAndProperty(connectionTag, currentProperty, moduleInstance);
				}
			}
			catch (NullReferenceException)
			{
			}
        }

        /// <summary>
        /// Connects only animatable properties. An empty handle or null arguments do nothing, and
        /// argument or invalid-operation errors from the connection are ignored.
        /// </summary>
        private void ConnectTagAndProperty(HmiObjectHandle tagHandle, IHmiPropertyInterfaceProperty currentProperty, IHmiScreenItem moduleInstance)
        {
            if (tagHandle == HmiObjectHandle.Empty || currentProperty == null || moduleInstance == null)
                return;
            
            try
            {
                if (currentProperty.Animatable)
                    currentProperty.ConnectTagToProperty(moduleInstance, tagHandle.GetHmiBaseObject(currentProperty.Context));
            }
            catch(ArgumentException)
            {
            }
            catch(InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Returns HmiObjectHandle.Empty when the symbol handler creates no tag;
        /// CreateConnectedTags then falls back to an internal tag.
        /// </summary>
        private HmiObjectHandle CreateTag(IHmiFolder parent, string fullTagName)
        {
            HmiObjectHandle hHandle;
            
            hHandle	= simotionIntegration.SymbolHandler.CreateTag(parent, fullTagName);
			return hHandle;
        }


        /// <summary>
        /// Creates an internal tag named by the part before "|", typed by the part after it.
        /// "Name|String" gives a String tag of length 50, and a missing or unknown type such as
        /// "Speed|" gives Int. The empty Connection marks it as not controller-connected, which
        /// CheckRecipe relies on.
        /// </summary>
        private HmiObjectHandle CreateInternalTag(IHmiFolder parent, string propertyName)
        {
            string tagName;
            string tagType;

            SeparatePropertyName(propertyName, out tagName, out tagType);

            IHmiObjects tagManager = this.managerHost[TypeResolver.Tag];
            Hashtable hTagInstruction = new Hashtable();

            if (tagType == null)
                hTagInstruction.Add("InternalDataType", InternalDataTypes.Int);
            else
            {
                switch(tagType)
                {
                    case "Double":
                        hTagInstruction.Add("InternalDataType", InternalDataTypes.Double);
                        break;
                    case "Int":
                        hTagInstruction.Add("InternalDataType", InternalDataTypes.Int);
                        break;
                    case "String":
                        hTagInstruction.Add("InternalDataType", InternalDataTypes.String);
                        hTagInstruction.Add("Length", 50);
                        break;
                    case "DInt":
                        hTagInstruction.Add("InternalDataType", InternalDataTypes.DInt);
                        break;
                    case "UDInt":
                        hTagInstruction.Add("InternalDataType", InternalDataTypes.UDInt);
                        break;
                    default:
                        hTagInstruction.Add("InternalDataType", InternalDataTypes.Int);
                        break;
                }
            }
            hTagInstruction.Add("Connection", HmiObjectHandle.Empty);

            IHmiObject connectionTagObject = tagManager.CreateHmiObject(parent.Handle, tagName, hTagInstruction);
    
            return connectionTagObject.Handle;
        }

        /// <summary>
        /// Splits on "|": "Speed" gives ("Speed", null), and "Speed|Double" gives ("Speed",
        /// "Double"). An empty name, or more than one separator, throws ArgumentException.
        /// </summary>
        private void SeparatePropertyName(string propertyName, out string tagName, out string tagType)
        {
            tagName = null;
            tagType = null;

            if (propertyName == string.Empty)
                throw (new ArgumentException("Invalid use of method SeparatePropertyName"));

            ArrayList items = new ArrayList(propertyName.Split(separatorSimotionProperty.ToCharArray()));
            if (items.Count < 1 || items.Count > 2)
                throw (new ArgumentException("Invalid use of method SeparatePropertyName"));

            tagName = items[0] as string;
            if (items.Count > 1)
                tagType = items[1] as string;
        }

        /// <summary>
        /// For each module event, builds a token list from its "|"-separated name, fills in the
        /// placeholders, finds the user script named by the first token on the same device, and
        /// connects it with the tokens. Returns false if any event stays unconnected, but still
        /// handles the rest.
        /// </summary>
        private bool ConnectEvents2Scripts(Guid simotionTo, IHmiScreenModuleType modulType, IHmiScreenItem moduleInstance)
        {
			try {

				Guid parentDeviceId = ((IScreenModuleHandler)this).GetParentDevice(simotionTo);
				string parentDevice = this.simotion.GetObjectName(parentDeviceId);

				string to = this.simotion.GetObjectName(simotionTo);

				bool bOk = true;

				IHmiEventInterface eventInterface = modulType.EventInterface.GetHmiObject(modulType.Context) as IHmiEventInterface;
				if (eventInterface == null)
					return false;

				int deviceNr = ((IHmiObject)moduleInstance).DeviceNumber;

				if (managerHost == null)
					return false;

				IHmiObjectManagerDataAccess scriptManager = managerHost[TypeResolver.UserScript] as IHmiObjectManagerDataAccess;
				if (scriptManager == null)
					return false;


				IHmiObjectHandleList  eventInterfaceProperties = eventInterface.InterfaceProperties;
				foreach (HmiObjectHandle currentEventHandle in eventInterfaceProperties)
				{
					IHmiEventInterfaceEvent currentEvent = currentEventHandle.GetHmiObject(modulType.Context) as IHmiEventInterfaceEvent;
					if (currentEvent == null)
					{
						bOk = false;
						continue;
					}
	                
					string fullName = ((IHmiObject)currentEvent).Name;
					// "MoveAxis|AxName|DevName" for object "Ax1" on "Dev1" becomes ["MoveAxis",
					// "Ax1", "Dev1"]. Only the first occurrence of each placeholder is replaced.
					ArrayList tokens = new ArrayList(fullName.Split(separatorSimotionProperty.ToCharArray()));
					
					int index = tokens.IndexOf(VARAXNAME);
					if (index > -1)
						tokens[index] = to;
					index = tokens.IndexOf(VARDEVNAME);
					if (index > -1)
						tokens[index] = parentDevice;

					IMemberSelectorFilter[] memberFilters = new IMemberSelectorFilter[3];
					memberFilters[0] = this.excludeAll;
					memberFilters[1] = new DeviceNumberFilter(deviceNr);
					memberFilters[2] = new NameFilter(tokens[0] as string);

					MemberSelector member = new MemberSelector(memberFilters , null);
						
					IList scripts = DAHelper.LoadObjects (scriptManager, member);
					// The script name must match exactly one script on this device; zero or
					// several matches leave the event unconnected.
					if (scripts == null || scripts.Count != 1)
					{
						bOk = false;
						continue;
					}

					currentEvent.ConnectUserScriptToEvent (moduleInstance, scripts[0] as IUserScript, tokens);
				}
				return bOk;
			}
			catch (NullReferenceException)
			{
				return false;
			}
        }

    }
}
