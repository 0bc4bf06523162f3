/*
 * Keeps one language font setting object per project language under each device's system folder,
 * and answers questions about a device's fonts. It reads these answers from device type info:
 * which font families are resident, the maximum number of fixed font families, and whether fonts
 * can be installed. That info comes from the attached device object, or else from
 * IDeviceTypeService. Device font arrays and per-device maximums are cached in one hashtable,
 * keyed by official device name plus a suffix. Resolved font file names are cached by font family
 * and style. Handlers hooked in DoPostAttach and unhooked in DoPreDetach react to device type
 * changes, paste operations and setting edits. FontInstallable and DefaultFont edits are made
 * consistent across settings that resolve to the same font file, inside transactions guarded by a
 * reentrancy flag.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.LogHelper;
using Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    [UtahManager, UtahLocal]
    public class DeviceLanguageFontSettingManager : NameCrazyHmiObjectManager, IDeviceLanguageFontSettingManager, IHmiObjects
    {
        /// <summary>
        /// Created on first use by the LanguagesHandler property and disposed in DoPreDetach; it
        /// supplies the project language manager and creates missing per-language objects.
        /// </summary>
        private LanguagesHandler languagesHandler;
        /// <summary>
        /// True while this manager itself writes FontInstallable, so
        /// OnDeviceLanguageFontSettingObjectChanged ignores the change events raised by those
        /// writes and a cascade cannot trigger another cascade.
        /// </summary>
        private bool isSyncingFontInstallable;
        /// <summary>
        /// Created on first use by SyncFontInstallable and used as the description of every
        /// transaction in which this manager writes FontInstallable.
        /// </summary>
        private MultiLanguageString syncFontInstallable;
        private IFontFileInfoService fontFileInfoService;
        /// <summary>
        /// Holds two kinds of entries: "&lt;OfficialDeviceName&gt;_DF" maps to a Device_Font[] and
        /// "&lt;OfficialDeviceName&gt;_NDF" maps to a boxed int with the largest font family count;
        /// for a device named X the keys are "X_DF" and "X_NDF".
        /// </summary>
        private Hashtable cacheDeviceFonts = new Hashtable();
        /// <summary>
        /// Keys have the form "family|style" and are compared case-insensitively; values are
        /// resolved font file names, including empty results; the cache is cleared only on a real
        /// detach.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> fontFileNameCache = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public DeviceLanguageFontSettingManager() : base(typeof(HmiDeviceLanguageFontSetting))
        {
        }

        /// <summary>
        /// Returns null when there is no Context; the service is stored once found, and while it is
        /// not available the lookup is repeated on every access.
        /// </summary>
        private IFontFileInfoService FontFileInfoService
        {
            get
            {
                if (this.Context == null)
                {
                    return null;
                }

                if (this.fontFileInfoService == null)
                {
                    var service = this.Context.GetService(typeof(IFontFileInfoService)) as IFontFileInfoService;

                    if (service != null)
                    {
                        this.fontFileInfoService = service;
                    }
                }

                return this.fontFileInfoService;
            }
        }

        private MultiLanguageString SyncFontInstallable
        {
            get
            {
                if (this.syncFontInstallable == null)
                {
                    this.syncFontInstallable = new MultiLanguageString("SyncFontInstallable", typeof(DeviceLanguageFontSettingManager));
                }

                return this.syncFontInstallable;
            }
        }

        /// <summary>
        /// Adds global folder information, such as the DeviceLanguageFontSetting folder under
        /// the system Devicefolder
        /// </summary>
        /// <param name="folderInfo">
        /// IFolderInfo overall folder tree structure information
        /// </param>
        public override void AddFolderInformation(IFolderInfo folderInfo)
        {
            if (folderInfo != null)
            {
                // Under the device folder with sub id 2, registers a system folder for settings at
                // sub id 0; when that folder itself is described, it allows
                // HmiDeviceLanguageFontSetting objects as content; other sub ids are left
                // untouched.
                if (folderInfo.Id.HmiType == TypeResolver.Device && folderInfo.Id.SubId == 2)
                {
                    folderInfo.AddFolder(typeof(HmiDeviceLanguageFontSetting), 0, FolderTypes.System, this.GetDefaultFolderName(null), false);
                }
                else if (folderInfo.Id.HmiType == typeof(HmiDeviceLanguageFontSetting))
                {
                    if (folderInfo.Id.SubId == 0)
                    {
                        folderInfo.AddType(typeof(HmiDeviceLanguageFontSetting));
                    }
                }
            }
        }

        /// <summary>
        /// A copy is made only when the target name, which falls back to the source name if null or
        /// empty, is a culture name and that language exists in the project; otherwise null is
        /// returned, so for example copying "de-DE" into a project without German yields nothing.
        /// </summary>
        public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
        {
            if (name == null || string.Empty == name)
            {
                name = source.Name;
            }

            if (CultureInfoX.IsCultureName(name) && this.ProjectLanguageManager.GetHmiObject(name) != null)
            {
                IHmiObject result = base.CopyHmiObject(source, parent, name, options, initData, id, copier);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Reaches the project language manager through LanguagesHandler, which creates the handler
        /// on first access.
        /// </summary>
        internal IProjectLanguageManager ProjectLanguageManager
        {
            get { return this.LanguagesHandler.ProjectLanguageManager; }
        }

        private LanguagesHandler LanguagesHandler
        {
            get
            {
                if (this.languagesHandler == null)
                {
                    this.languagesHandler = new LanguagesHandler(this, this.GetDefaultFolderName(null), true, false);
                }

                return this.languagesHandler;
            }
        }

        /// <summary>
        ///  Get the FontFamilyNames property of the selected Fix font
        /// </summary>
        /// <param name="deviceFontSetting">
        /// DeviceFontSetting object
        /// </param>
        internal IList<string> GetFixedFontFamilyNames(IHmiObject deviceFontSetting)
        {
            // The setting's name is read as a culture; its character set byte selects the
            // Device_Font whose Name equals it, and a copy of that font's families is returned, so
            // callers cannot alter the cached array through the list.
            Device_Font[] deviceFontArray = this.GetDeviceFontArray(deviceFontSetting);
            if (deviceFontArray != null)
            {
                CultureInfoX culture = new CultureInfoX(deviceFontSetting.Name);

                if (culture != null)
                {
                    byte charSetName = Siemens.Welrator.Hmi.Utah.Common.Utils.TextsAndFonts.FontAPI.GetCharacterSet(culture);

                    foreach (Device_Font f in deviceFontArray)
                    {
                        if (f.Name == charSetName)
                        {
                            return new List<string>(f.FontFamilies);
                        }
                    }
                }
            }

            // An empty collection rather than null is returned when the device has no font array
            // or no font matches the character set.
            return new string[0];
        }

        /// <summary>
        /// The first call for a device type reads the "Device_Fonts" property and caches it under
        /// "&lt;OfficialDeviceName&gt;_DF"; later calls for any object on the same device type are
        /// served from the cache; a null property is not cached and is fetched again next time.
        /// </summary>
        internal Device_Font[] GetDeviceFontArray(IHmiObject hmiObject)
        {
            Device_Font[] result = null;

            IDeviceTypeInfo deviceTypeInfo = this.GetDeviceTypeInfo(hmiObject);
            if (deviceTypeInfo != null)
            {
                string deviceFontType = deviceTypeInfo.OfficialDeviceName + "_DF";
                if (cacheDeviceFonts.Contains(deviceFontType))
                {
                    result = cacheDeviceFonts[deviceFontType] as Device_Font[];
                }
                else
                {
                    object o = this.GetDeviceTypeInfo(hmiObject, "Device_Fonts");
                    if (o != null)
                    {
                        result = o as Device_Font[];
                        cacheDeviceFonts.Add(deviceFontType, result);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Prefers the type info of the device object the setting belongs to; only when there is
        /// none does it ask IDeviceTypeService using the object's device Type; returns null when
        /// neither source is available.
        /// </summary>
        internal IDeviceTypeInfo GetDeviceTypeInfo(IHmiObject hmiObject)
        {
            IHmiObject device = hmiObject.Device;
            if (device != null)
            {
                IHmiDevice deviceObj = device.BaseHmiObject as IHmiDevice;
                if (deviceObj != null)
                {
                    return deviceObj.GetDeviceTypeInfo();
                }
            }

            Type type = hmiObject.GetDeviceType();
            if (null != type)
            {
                IDeviceTypeService deviceTypeService = this.Context.GetService(typeof (IDeviceTypeService)) as IDeviceTypeService;
                if (null != deviceTypeService)
                {
                    return deviceTypeService.GetDeviceTypeInfo(type, false);
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same source order as the other overload; when a device object exists its answer
        /// is returned as is, even if null, with no fallback; through the service proxy a value is
        /// returned only if the read reports Ok and is non-null.
        /// </summary>
        internal object GetDeviceTypeInfo(IHmiObject hmiObject, string propertyName)
        {
            IHmiObject device = hmiObject.Device;
            if (device != null)
            {
                IHmiDevice deviceObj = device.BaseHmiObject as IHmiDevice;
                if (deviceObj != null)
                {
                    return deviceObj.GetDeviceTypeInfo(propertyName);
                }
            }

            Type type = hmiObject.GetDeviceType();
            if (null != type)
            {
                IDeviceTypeService deviceTypeService = this.Context.GetService(typeof (IDeviceTypeService)) as IDeviceTypeService;
                if (null != deviceTypeService)
                {
                    IPropertyAccess propertyAccess = deviceTypeService.GetDeviceTypeProxy(type);
                    if (propertyAccess != null)
                    {
                        PropertyResults propertyResults;
                        object o = propertyAccess.GetProperty(propertyName, out propertyResults);
                        if (PropertyResults.Ok == propertyResults && o != null)
                        {
                            return o;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get DeviceLanguageFontSetting object at the specified folder node, 
        /// not found to create
        /// </summary>
        public IHmiObject GetDeviceLanguageFontSettingObject(string name, HmiObjectHandle deviceFolderHandle)
        {
            // Find-or-create: an existing object with this name under the device folder is
            // returned, otherwise a new one is created there.
            IHmiObject hmiObject = base.GetHmiObject(deviceFolderHandle, name);
            if (hmiObject != null)
            {
                return hmiObject;
            }

            return base.CreateHmiObject(deviceFolderHandle, name);
        }

        /// <summary>
        /// Retrieve the number of resident fonts (configurable font family) on the device
        /// </summary>
        /// <param name="deviceFolder">
        /// Handle of device folder
        /// </param>
        /// <returns>
        ///  Returns the number of configurable font family in the resident font. Returns -1 if 
        ///  the device type information (Font_MaxNumberOnlineFonts property) fails to obtain the data
        /// </returns>
        public int GetNumberOfConfigurableFontFamily(HmiObjectHandle deviceFolder)
        {
            IHmiObject device = deviceFolder.GetHmiObject(base.ManagerHost);
            if (device != null)
            {
                // The property value is unboxed as int, so it must be stored as a boxed int; a
                // missing device or property gives -1.
                object o = GetDeviceTypeInfo(device, "Font_MaxNumberOnlineFonts");
                if (o != null)
                {
                    return (int)o;
                }
            }

            return -1;
        }

        /// <summary>
        /// Getting whether dynamic font download is supported on a device
        /// </summary>
        /// <param name="deviceFolder">
        /// Handle of device folder
        /// </param>
        /// <returns>
        /// True or False
        /// </returns>
        public bool GetFontInstallable(HmiObjectHandle deviceFolder)
        {
            IHmiObject device = deviceFolder.GetHmiObject(base.ManagerHost);
            if (device != null)
            {
                object o = GetDeviceTypeInfo(device, "Font_Installable");
                // The type test turns a missing or non-bool property into false rather than an
                // exception.
                if (o is bool)
                {
                    return (bool)o;
                }
            }

            return false;
        }

        /// <summary>
        /// Retrieve configured fonts number of maximum
        /// </summary>
        /// <param name="hmiObject">
        /// IHmiObject
        /// </param>
        /// <returns>
        ///  Return maximum fonts number of configured font family font on the device. 
        ///  Return -1 when not available through device type info (Device_Fonts property) 
        ///  on the device
        /// </returns>
        public int GetNumberOfMaximumFixedFontFamilies(IHmiObject hmiObject)
        {
            // Returns -1 for a null object, an unknown device type or missing device fonts;
            // otherwise the largest FontFamilies length over all device fonts, cached under
            // "<OfficialDeviceName>_NDF", so fonts with 3, 5 and 2 families give 5 and an empty
            // array gives 0.
            if (hmiObject != null)
            {
                IDeviceTypeInfo deviceTypeInfo = GetDeviceTypeInfo(hmiObject);
                if (deviceTypeInfo == null)
                {
                    //Because the device is not added, the type is invalid, not allow Fixfont
                    return -1;
                }
                string fixFontCountType = deviceTypeInfo.OfficialDeviceName + "_NDF";
                if (cacheDeviceFonts.Contains(fixFontCountType))
                {
                    return (int)cacheDeviceFonts[fixFontCountType];
                }

                var deviceFonts = GetDeviceFontArray(hmiObject);
                if (deviceFonts != null)
                {
                    int n = 0;
                    foreach (Device_Font font in deviceFonts)
                    {
                        if (font.FontFamilies.Length > n)
                        {
                            n = font.FontFamilies.Length;
                        }
                    }

                    cacheDeviceFonts.Add(fixFontCountType, n);
                    return n;
                }
            }

            return -1;
        }

        /// <summary>
        /// Get the maximum number of configurable font families on the device
        /// </summary>
        /// <param name="deviceFolder">
        /// Handle of device folder
        /// </param>
        /// <returns>
        ///  Returns the maximum number of configurable fonts on the device. Returns -1 if 
        ///  the device type information fails
        /// </returns>
        public int GetNumberOfMaximumFixedFontFamilies(HmiObjectHandle deviceFolder)
        {
            // A handle that resolves to no object passes null on, which yields -1.
            IHmiObject device = deviceFolder.GetHmiObject(base.ManagerHost);
            return this.GetNumberOfMaximumFixedFontFamilies(device);
        }

        /// <summary>
        /// Each subscription made here is removed in DoPreDetach when canCloseQuery is false, so
        /// both methods must change together.
        /// </summary>
        protected override void DoPostAttach()
        {
            base.DoPostAttach();
            IHmiObjectManagerEvents deviceObjectEvents = ManagerHost[TypeResolver.Device] as IHmiObjectManagerEvents;
            if (deviceObjectEvents != null)
            {
                deviceObjectEvents.ObjectChangedEvent += OnDeviceTypeChanged;
            }

            // The manager listens to change events of its own objects to drive the FontInstallable
            // cascades.
            IHmiObjectManagerEvents deviceLanguageFontSettingObjectEvents = this as IHmiObjectManagerEvents;
            if (deviceLanguageFontSettingObjectEvents != null)
            {
                deviceLanguageFontSettingObjectEvents.ObjectChangedEvent += OnDeviceLanguageFontSettingObjectChanged;
            }

            IEventManager eventManager = this.EventManager;
            if (eventManager != null)
            {
                var copyEvent = eventManager["CopyPaste.CopyingEnds"];
                if (copyEvent != null)
                {
                    // Removal in DoPreDetach works with a fresh delegate because delegates with
                    // the same target and method compare equal.
                    copyEvent.Targets += new CopyingEndsEventHandler(this.HandleCopyingEndsEvent);
                }
            }
        }

        /// <summary>
        /// A close query only forwards to the base; on the real detach the font file cache is
        /// cleared, handlers are unhooked, the languages handler is disposed and, for embedded
        /// targets, font converter resources are released.
        /// </summary>
        protected override PreDetachResult DoPreDetach(bool canCloseQuery)
        {
            if (!canCloseQuery)
            {
                this.fontFileNameCache.Clear();
                IHmiObjectManagerEvents deviceObjectEvents = this.ManagerHost[TypeResolver.Device] as IHmiObjectManagerEvents;
                if (deviceObjectEvents != null)
                {
                    deviceObjectEvents.ObjectChangedEvent -= this.OnDeviceTypeChanged;
                }

                IHmiObjectManagerEvents deviceLanguageFontSettingObjectEvents = this as IHmiObjectManagerEvents;
                if (deviceLanguageFontSettingObjectEvents != null)
                {
                    deviceLanguageFontSettingObjectEvents.ObjectChangedEvent -= this.OnDeviceLanguageFontSettingObjectChanged;
                }

                IEventManager eventManager = this.EventManager;
                if (eventManager != null)
                {
                    var copyEvent = eventManager["CopyPaste.CopyingEnds"];
                    if (copyEvent != null)
                    {
                        copyEvent.Targets -= new CopyingEndsEventHandler(this.HandleCopyingEndsEvent);
                    }
                }

                if (this.languagesHandler != null)
                {
                    this.languagesHandler.Dispose();
                }

                if (this.Context.ProjectTarget == ProjectTargets.Embedded)
                {
                    FontFamilyTypeConverter.ReleaseResources();
                }
            }

            return base.DoPreDetach(canCloseQuery);
        }

        protected override void DoInitializeDataAccess()
        {
            // A deleted default language is dealt with first, so the following step creates
            // objects for the current language set.
            this.LanguagesHandler.CheckForDeletedDefaultLanguage(false);
            this.LanguagesHandler.MakeSureWeHaveObjectForAllLanguages();
        }

        protected override void OnSystemFolderCreated(IHmiFolder newSystemFolder)
        {
            base.OnSystemFolderCreated(newSystemFolder);
            try
            {
                // Creates settings for all languages in the new folder; a SystemException is
                // logged instead of propagated, so creating the folder still succeeds.
                this.LanguagesHandler.MakeSureWeHaveObjectForAllLanguages(((IHmiObject) newSystemFolder).BaseHmiObject as IHmiFolder);
            }
            catch (SystemException ex)
            {
                DeviceFontSettingDebug.LogException(this, ex);
            }
        }

        public override int GetUserObjectCount(IHmiObject refObject)
        {
            // Usage counts come from the online language manager when it is present, otherwise
            // from the base implementation.
            IHmiObjects managerOnlineLanguage = this.ManagerHost[TypeResolver.OnlineLanguage];
            if (managerOnlineLanguage != null)
            {
                return managerOnlineLanguage.GetUserObjectCount(refObject);
            }

            return base.GetUserObjectCount(refObject);
        }

        /// <summary>
        /// Reacts only to a change of the DeviceType property: every non-destroyed setting under
        /// that device's system folder gets CleanUpCache so device-dependent data is rebuilt;
        /// failures are logged.
        /// </summary>
        private void OnDeviceTypeChanged(object sender, ObjectChangedEventArgs args)
        {
            if (args == null || args.Object == null || args.PropertyName != "DeviceType")
            {
                return;
            }

            try
            {
                IList objects = GetDeviceLanguageFontSettingList(args.Object);
                if (objects == null)
                {
                    return;
                }

                foreach (object obj in objects)
                {
                    IHmiObject hmiObject = obj as IHmiObject;
                    if (hmiObject != null)
                    {
                        IInternalHmiDeviceLanguageFontSetting deviceLanguageFontSetting = hmiObject.BaseHmiObject as IInternalHmiDeviceLanguageFontSetting;
                        if (deviceLanguageFontSetting != null)
                        {
                            deviceLanguageFontSetting.CleanUpCache();
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                DeviceFontSettingDebug.LogException(this, ex);
            }
        }

        private void OnDeviceLanguageFontSettingObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            // Checked first, so events raised by this manager's own FontInstallable writes are
            // dropped before any other work.
            if (this.isSyncingFontInstallable)
            {
                return;
            }

            if (args == null || args.Object == null)
            {
                return;
            }

            HmiDeviceLanguageFontSetting sourceSetting = args.Object.BaseHmiObject as HmiDeviceLanguageFontSetting;
            if (sourceSetting == null)
            {
                return;
            }

            // A FontInstallable edit is pushed to sibling settings, while a DefaultFont edit makes
            // the edited setting take its value from siblings.
            if (args.PropertyName == "FontInstallable")
            {
                CascadeUpdateAfterFontInstallableChanged(args.Object, sourceSetting);
                return;
            }

            if (args.PropertyName == "DefaultFont")
            {
                CascadeUpdateAfterDefaultFontChanged(args.OldValue, args.Object, sourceSetting);
            }
        }

        private void HandleCopyingEndsEvent(object sender, CopyingEndsEventArgs args)
        {
            // Only at the end of a paste that came from a different application instance are
            // objects for all languages ensured, since such a paste may lack some languages.
            if (args != null && args.Copier != null && args.Copier.CopyType == CopyTypes.PasteEnds && args.Copier.IsDifferentApplicationInstance)
            {
                this.LanguagesHandler.MakeSureWeHaveObjectForAllLanguages();
            }
        }

        private IList GetDeviceLanguageFontSettingList(IHmiObject hmiObject)
        {
            IHmiObject device = this.GetDefaultSystemFolder(hmiObject);
            if (device == null)
            {
                return null;
            }

            // Selects the children of the object's default system folder, excluding destroyed
            // objects through the "Destroyed=0" filter; null is returned when no such folder
            // exists.
            var selector = new MemberSelector(new ParentFilter((device.Handle)), new StringFilter("Destroyed=0"), null);
            return DAHelper.LoadObjects(this, selector, true);
        }

        /// <summary>
        /// Copies the source's FontInstallable to every other setting of the same device whose
        /// default font resolves to the same file, for example turning it on for de-DE when en-US
        /// and de-DE both resolve to the same .ttf file.
        /// </summary>
        private void CascadeUpdateAfterFontInstallableChanged(IHmiObject currentObject, HmiDeviceLanguageFontSetting sourceSetting)
        {
            if (currentObject == null || sourceSetting == null)
            {
                return;
            }

            string targetFontFileName = this.GetFontFileName(sourceSetting.DefaultFont);
            // With no resolvable file (null font, no service or unresolved name) there is nothing
            // to share, so no siblings are touched.
            if (string.IsNullOrEmpty(targetFontFileName))
            {
                return;
            }

            var objects = this.GetDeviceLanguageFontSettingList(currentObject);
            if (objects == null)
            {
                return;
            }

            bool changed = false;
            bool fontInstallable = sourceSetting.FontInstallable;
            try
            {
                // The flag is set before the writes and reset in finally, so an exception cannot
                // leave event handling disabled.
                this.isSyncingFontInstallable = true;
                using (var tx = UtahTransaction.CreateTransaction(this.SyncFontInstallable, this.Context, false))
                {
                    foreach (var setting in this.GetSameFontSettings(objects, sourceSetting, targetFontFileName))
                    {
                        if (setting.FontInstallable != fontInstallable)
                        {
                            setting.FontInstallable = fontInstallable;
                            changed = true;
                        }
                    }

                    // changed tells FinishUtahTransaction whether any sibling was actually
                    // written.
                    UtahTransaction.FinishUtahTransaction(tx, changed);
                }
            }
            finally
            {
                this.isSyncingFontInstallable = false;
            }
        }

        /// <summary>
        /// On a DefaultFont change the source adjusts itself: a new font without a resolvable file
        /// forces FontInstallable to false; an unchanged file name (case-insensitive) does nothing;
        /// otherwise it takes the value of the first sibling using the new file, or false if there
        /// is none.
        /// </summary>
        private void CascadeUpdateAfterDefaultFontChanged(object oldValue, IHmiObject currentObject, HmiDeviceLanguageFontSetting sourceSetting)
        {
            if (currentObject == null || sourceSetting == null)
            {
                return;
            }

            // An old value that is not a Font, such as null for a first assignment, ends the
            // update.
            var oldFont = oldValue as Font;
            if (oldFont == null)
            {
                return;
            }

            string sourceOldFontFileName = this.GetFontFileName(oldFont);
            string sourceNewFontFileName = this.GetFontFileName(sourceSetting.DefaultFont);

            if (string.IsNullOrEmpty(sourceNewFontFileName))
            {
                if (sourceSetting.FontInstallable)
                {
                    try
                    {
                        this.isSyncingFontInstallable = true;
                        using (var tx = UtahTransaction.CreateTransaction(this.SyncFontInstallable, this.Context, false))
                        {
                            sourceSetting.FontInstallable = false;
                            UtahTransaction.FinishUtahTransaction(tx, true);
                        }
                    }
                    finally
                    {
                        this.isSyncingFontInstallable = false;
                    }
                }

                return;
            }

            if (string.Equals(sourceOldFontFileName, sourceNewFontFileName, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var objects = this.GetDeviceLanguageFontSettingList(currentObject);
            if (objects == null)
            {
                return;
            }

            bool targetValue = false;
            // Only the first matching sibling in list order is consulted; for example switching to
            // a file whose sibling is installable sets the source to true.
            var aligned = this.GetSameFontSettings(objects, sourceSetting, sourceNewFontFileName).FirstOrDefault();
            if (aligned != null)
            {
                targetValue = aligned.FontInstallable;
            }

            // When the value already matches, no transaction is opened.
            if (sourceSetting.FontInstallable == targetValue)
            {
                return;
            }

            try
            {
                this.isSyncingFontInstallable = true;
                using (var tx = UtahTransaction.CreateTransaction(this.SyncFontInstallable, this.Context, false))
                {
                    sourceSetting.FontInstallable = targetValue;
                    UtahTransaction.FinishUtahTransaction(tx, true);
                }
            }
            finally
            {
                this.isSyncingFontInstallable = false;
            }
        }

        /// <summary>
        /// A lazy iterator: it skips items that are not objects or settings, skips the source by
        /// reference and yields settings whose file name matches case-insensitively; file names are
        /// resolved during enumeration, so inside the caller's transaction.
        /// </summary>
        private IEnumerable<HmiDeviceLanguageFontSetting> GetSameFontSettings(IList list, HmiDeviceLanguageFontSetting sourceSetting, string targetFontFileName)
        {
            foreach (object item in list)
            {
                IHmiObject hmiObject = item as IHmiObject;
                if (hmiObject == null)
                {
                    continue;
                }

                HmiDeviceLanguageFontSetting setting = hmiObject.BaseHmiObject as HmiDeviceLanguageFontSetting;
                if (setting == null || setting == sourceSetting)
                {
                    continue;
                }

                if (string.Equals(this.GetFontFileName(setting.DefaultFont), targetFontFileName, StringComparison.OrdinalIgnoreCase))
                {
                    yield return setting;
                }
            }
        }

        /// <summary>
        /// Returns an empty string, without caching, when the font is null or the service is
        /// missing; otherwise it caches by family and style, so Bold plus Italic gives a key like
        /// "Family|Bold, Italic".
        /// </summary>
        private string GetFontFileName(Font font)
        {
            var svc = this.FontFileInfoService;
            if (font == null || svc == null)
            {
                return string.Empty;
            }

            string family = FontInfo.GetFamilyName(font) ?? string.Empty;
            string cacheKey = family + "|" + font.Style.ToString();
            // GetOrAdd may run the factory more than once under concurrent calls, but only one
            // result is stored; empty results are cached too, so an unresolved font stays
            // unresolved until detach clears the cache.
            return this.fontFileNameCache.GetOrAdd(cacheKey, _ =>
            {
                return this.ResolveFontFileName(family, font.Style, svc);
            });
        }

        private string ResolveFontFileName(string familyName, FontStyle fontStyle, IFontFileInfoService svc)
        {
            try
            {
                ICollection<FontFileInfo> fontInfos;
                if (svc.TryGetFontInfos(familyName, fontStyle, out fontInfos) && fontInfos != null && fontInfos.Count > 0)
                {
                    // Sorting by file name case-insensitively makes the choice independent of the
                    // order the service returns matches.
                    var first = fontInfos
                        .Where(info => info != null && !string.IsNullOrEmpty(info.FileName))
                        .OrderBy(info => info.FileName, StringComparer.OrdinalIgnoreCase)
                        .FirstOrDefault();
                    if (first != null)
                    {
                        // Only the part before the first '|' is kept and then reduced to a file
                        // name, so "dir\x.ttc|1" becomes "x.ttc".
                        string fileName = first.FileName.Split('|')[0];
                        if (string.IsNullOrEmpty(fileName))
                        {
                            return string.Empty;
                        }

                        if (System.IO.Path.GetExtension(fileName).Equals(".ttc", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // A .ttc collection holds several families, so the family is appended
                            // to tell them apart, for example "x.ttc [Family]".
                            return Path.GetFileName(fileName) + " [" + familyName + "]";
                        }

                        return Path.GetFileName(fileName);
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory and stack-overflow exceptions propagate; any other exception is
                // logged and an empty string is returned.
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception ex)
            {
                DeviceFontSettingDebug.LogException(this, ex);
            }

            return string.Empty;
        }
    }
}
