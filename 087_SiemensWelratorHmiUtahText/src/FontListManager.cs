using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// This class is responsible for handling the HmiFontList.
    /// </summary>
    [UtahManager]
    [UtahLocal]
    public class FontListManager : HmiObjectManager, IFontListManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FontListManager"/> class.
        /// </summary>
        public FontListManager() : base(typeof(HmiFontList))
        {
        }

        /// <summary>
        /// Adding the virtual folders for the device and language based views.
        /// </summary>
        /// <param name="folderInfo">The folder info for the adding folder.</param>
        public override void AddFolderInformation(IFolderInfo folderInfo)
        {
            // Folder sub-id 2 holds device specific lists and sub-id 1 holds language-based lists.
            // The two pairs below must use the same ids.
            if (folderInfo.Id.HmiType == TypeResolver.Device)
            {
                //device view for fonts
                if (folderInfo.Id.SubId == 0)
                {
                    // This name must equal the InternalName that GetDeviceSpecificSystemFolder
                    // searches for.
                    folderInfo.AddFolder(TypeResolver.TextFontList,
                                              2, FolderTypes.Default,
                                              "DeviceSpecificScreenFontLists", false);
                }
                return;
            }
            if (folderInfo.Id.HmiType == TypeResolver.TextFontList && folderInfo.Id.SubId == 2)
            {
                folderInfo.AddType(TypeResolver.TextFontList);
                return;
            }

            //Language view for fonts
            if (folderInfo.Id.HmiType == TypeResolver.TextLanguage)
            {
                if (folderInfo.Id.SubId == 0)
                {
                    folderInfo.AddFolder(TypeResolver.TextFontList,
                                              1, FolderTypes.Default, GetDefaultFolderName(null), false);
                }
                return;
            }

            if (folderInfo.Id.HmiType == TypeResolver.TextFontList && folderInfo.Id.SubId == 1)
            {
                folderInfo.AddType(TypeResolver.TextFontList);
                return;
            }
        }

        /// <summary>
        /// Finds the font lists of the target device that are not deleted and whose fonts
        /// match the fonts of the given font list.
        /// </summary>
        /// <param name="copier">The ICopier associated with the copy process.</param>
        /// <param name="source">The font list that is to be matched against existing font lists.</param>
        /// <param name="copyMode">Determines how the function should behave when called during copy or move operation.</param>
        /// <returns>
        /// A list of the matching font lists.
        /// </returns>
        public override IList FindMatchingObjects(ICopier copier, IHmiObject source, CopyModes copyMode)
        {
            if (source != null)
            {
                IHmiObjectCollection coll = null;

                IHmiObject bho = source.BaseHmiObject;
                if (bho is HmiFontList)
                {
                    IHmiDevice device = source.Device as IHmiDevice;
                    int targetDeviceNumber = 0;
                    if (device != null)
                    {
                        // the hmi device is mapped and the device number on the client is different
                        HmiObjectHandle hmiDeviceHandle = copier.GetTargetHandle(device.Handle);
                        // An empty target handle means the device is not mapped. The search then
                        // uses device number 0, the device independent lists.
                        if (!hmiDeviceHandle.IsEmpty)
                        {
                            targetDeviceNumber = (hmiDeviceHandle.GetHmiBaseObject(ManagerHost) as IHmiDevice).DeviceNumber;
                        }
                    }
                    ArrayList selectorList = new ArrayList
                                                 {
                                                     new HmiObjectStateFilter(HmiObjectStates.DeletedAll, false),
                                                     new DeviceNumberFilter(targetDeviceNumber)
                                                 };

                    IHmiFontList fontList = (IHmiFontList)bho;
                    // Only lists whose fonts match this font resource, per project language, are
                    // returned.
                    selectorList.Add(new FontListFilter(ProjectLanguageManager, fontList.FontResource));

                    MemberSelector selector = new MemberSelector(selectorList, null);
                    coll = GetHmiObjectCollection(null, selector);
                }
                // Returns null when the source is not an HmiFontList.
                return coll;
            }
            return null;
        }

        /// <summary>
        /// Hook up the Device size changing event 'PreDeviceSizeChanged' and the project language object deleting and creating events
        /// for updating the font lists automatically.
        /// </summary>
        protected override void DoPostAttach()
        {
            base.DoPostAttach();
            try
            {
                if (EventManager != null)
                {
                    // Subscribes to the event before the language is resized, so the old and new
                    // sizes are both still known. DoDetach has to remove the same handlers.
                    IEvent evDeviceSizeChanged = EventManager["PreDeviceSizeChanged"];
                    if (evDeviceSizeChanged != null && evDeviceSizeChanged.Targets != null)
                    {
                        evDeviceSizeChanged.Targets += new DeviceTypeChangeEventHandler(OnPreDeviceSizeChanged);
                    }
                }

                // The field is set here so that DoDetach can unsubscribe from this same manager
                // instance.
                projectLanguageManager = ManagerHost[TypeResolver.TextLanguage] as IProjectLanguageManager;

                if (projectLanguageManager != null)
                {
                    IHmiObjectManagerEvents languagesManagerEvents = projectLanguageManager as IHmiObjectManagerEvents;
                    if (languagesManagerEvents != null)
                    {
                        languagesManagerEvents.ObjectDeletedEvent += OnProjectLanguage_Removed;
                        languagesManagerEvents.ObjectCreatedEvent += OnProjectLanguage_Added;
                    }
                    languagesManagerEvents = null;
                }
            }
            catch (OutOfMemoryException)
            {
                // OutOfMemoryException is rethrown before the general handler, so no logging is
                // attempted under memory pressure.
                throw;
            }
            catch (Exception exc)
            {
                FontDebug.LogException(this, exc);
                throw;
            }
        }

        /// <summary>
        /// Unhook the Device size changing event 'PreDeviceSizeChanged' and the project language object deleting and creating events.
        /// </summary>
        protected override void DoDetach()
        {
            if (EventManager != null)
            {
                IEvent evDeviceSizeChanged = EventManager["PreDeviceSizeChanged"];
                if (evDeviceSizeChanged != null && evDeviceSizeChanged.Targets != null)
                {
                    evDeviceSizeChanged.Targets -= new DeviceTypeChangeEventHandler(OnPreDeviceSizeChanged);
                }
            }

            IHmiObjectManagerEvents languagesManagerEvents = projectLanguageManager as IHmiObjectManagerEvents;
            if (languagesManagerEvents != null)
            {
                languagesManagerEvents.ObjectDeletedEvent -= OnProjectLanguage_Removed;
                languagesManagerEvents.ObjectCreatedEvent -= OnProjectLanguage_Added;
            }
            languagesManagerEvents = null;

            base.DoDetach();
        }

        /// <summary>
        /// Called when a data access shall be created for an object of this manager.
        /// </summary>
        /// <param name="controller">The IHmiDataAccessController that shall be called when
        /// a CachedLoadData has completed loading an object.
        /// This interface must only be called back in the context of the main thread.</param>
        /// <returns>
        /// The newly created data access for the HmiObject.
        /// </returns>
        protected override HmiDataAccess CreateDataAccess(IHmiDataAccessController controller)
        {
            // access project language manager's DataAccess that might not be creted yet, so it's created and attached as well.
            _ = ((IInternalDataAccess)this.ProjectLanguageManager).DataAccess;

            return base.CreateDataAccess(controller);
        }

        /// <summary>
        /// Method to copy the specified source object. All members and children are copied by deep clone.
        /// </summary>
        /// <param name="source">Source object.</param>
        /// <param name="parent">Parent HmiObjectHandle where the source object should be copied to.</param>
        /// <param name="options">The options specifing how to perform the copy operation.</param>
        /// <param name="initData"> InitData represents a table that contains initialization data for the copy process.
        /// All keys in this table start with a leading underscore "_"(those are members of the source)
        /// then you could get a map of a member from the source to a member in the target.
        /// This table could also contain the members of the target object
        /// which will be initialized before the source object is copied into the target.
        /// </param>
        /// <param name="name">Specifies the name to assign to the new copy. Pass NULL to have the copy process
        /// generate unique name for the target.</param>
        /// <param name="id">Identifier of the copy process. Only if the same identifier is passed to the child copies
        /// then child copies could make use of the extended copy information.</param>
        /// <param name="copier">The ICopier that is associated with the current copy process if any.</param>
        /// <returns>
        /// A new object which is copied from the source object.
        /// </returns>
        public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
        {
            // always try to reference the project languages first, once per copy process
            if (source is IHmiFontList && copier != null)
            {
                // This flag is stored on the copier, so the project languages are referenced once
                // per copy process, not once per font list.
                if (copier.ExtendedCopyInfo("FontListManager.AreProjectLanguagesCopied") == null)
                {
                    HmiFontList sourceHmiFontList = source.BaseHmiObject as HmiFontList;
                    if (sourceHmiFontList != null)
                    {
                        // Languages are force-referenced only for runtime targets. The flag below
                        // is still set for other targets, so this check is not repeated.
                        if (Context.ProjectTarget == ProjectTargets.Runtime)
                        {
                            IProjectLanguageManager srcLanguageManager = sourceHmiFontList.ProjectLanguageManager;
                            if (srcLanguageManager != null)
                            {
                                using (IHmiObjectCollection languages = srcLanguageManager.GetLanguages())
                                {
                                    foreach (var item in languages)
                                    {
                                        if (item is IProjectLanguage)
                                        {
                                            copier.CopyReference(((IProjectLanguage)item), CopyModes.ForceReference, false);
                                        }
                                    }
                                }
                            }
                        }
                        copier.ExtendedCopyInfo("FontListManager.AreProjectLanguagesCopied", true);
                    }
                }
            }

            //all other cases
            return base.CopyHmiObject(source, parent, name, options, initData, id, copier);
        }

        /// <summary>
        /// Find or create a font list that represents the given fonts for all language
        /// if SameFontForAllLanguage is true, or for the editing language
        /// if SameFontForAllLanguage is false.
        /// </summary>
        /// <param name="deviceNumber">Device number; if 0, a device independent font
        /// list will be found or created.</param>
        /// <param name="font">Font to be used for reference language.</param>
        /// <returns>
        /// An IHmiFontList representing the given font,
        /// or null if no such IHmiFontList could be found or created.
        /// </returns>
        public IHmiFontList SetHmiFontList(int deviceNumber, Font font)
        {
            FontResource fontResource = new FontResource(Context, deviceNumber);
            fontResource[fontResource.ReferenceLanguageName] = font;
            return SetHmiFontList(deviceNumber, fontResource, font);
        }

        /// <summary>
        /// Find or create a font list that combines the given fonts as well as the given font resource.
        /// If a font, belonging to a language, is not null it is used for this
        /// language instead of the one from the given font resource.
        /// </summary>
        /// <param name="deviceNumber">Device number; if 0, a device independent font
        /// list will be found or created.</param>
        /// <param name="fontResource">IFontResource containing fonts for all project
        ///  languages (optionally a font list may not contain all project languages).</param>
        /// <param name="font">Font for the reference language, or for the editing language.</param>
        /// <returns>
        /// An IHmiFontList representing the given font,
        /// or null if no such IHmiFontList could be found or created.
        /// </returns>
        /// <exception cref="ArgumentException">If fontResource, font are null.</exception>
        public IHmiFontList SetHmiFontList(int deviceNumber, IFontResource fontResource, Font font)
        {
            if (fontResource == null)
            {
                throw new ArgumentException("Parameter 'fontResource' must not be null!");
            }

            if (font == null)
            {
                throw new ArgumentException("Parameter 'font' must not be null!");
            }

            // With the same font for all languages, the given resource is thrown away and only the
            // reference language gets the font. CompleteFontResource later copies it to every
            // other project language. Otherwise a copy is changed, so the caller's resource is
            // never altered.
            if (IsSameFontForAllLanguages)
            {
                fontResource = new FontResource(fontResource.Context, fontResource.DeviceNumber);
                fontResource[fontResource.ReferenceLanguageName] = font;
            }
            else
            {
                fontResource = new FontResource(fontResource);
                fontResource[ProjectLanguageManager.EditingLanguageName] = font;
            }

            return SetHmiFontList(deviceNumber, fontResource);
        }

        /// <summary>
        /// Find or create a font list with the fonts of the given font resource scaled by the given factor.
        /// </summary>
        /// <param name="deviceNumber">Device number; if 0, a device independent font
        /// list will be found or created.</param>
        /// <param name="fontResource">IFontResource containing fonts for all project
        ///  languages (optionally a font list may not contain all project languages).</param>
        /// <param name="scaleFactor">Factor by which all fonts of the font resource should be scaled.</param>
        /// <returns>
        /// An IHmiFontList, containing the fonts of the given resource scaled by the given factor,
        /// or null if it could not be found or created.
        /// </returns>
        public IHmiFontList SetHmiFontList(int deviceNumber, IFontResource fontResource, double scaleFactor)
        {
            if (fontResource == null)
            {
                throw new ArgumentNullException("fontResource");
            }
            // The copy keeps ScaleFonts from replacing fonts inside the caller's resource.
            fontResource = new FontResource(fontResource);
            ScaleFonts(fontResource, scaleFactor);
            return SetHmiFontList(deviceNumber, fontResource);

        }

        /// <summary>
        /// Get the default font list for the given device.
        /// This currently uses the DeviceLanguageFontSetting objects.
        /// </summary>
        /// <param name="hmiDevice">Device for which the font list should be retrieved.
        /// If an IHmiDevice* object that does not represent the whole device
        /// (e.g. a screen) is passed, the device number will be deduced automatically.</param>
        /// <returns>
        /// The default font list for the given device.
        /// </returns>
        public IHmiFontList GetDeviceDefaultFontList(IHmiObject hmiDevice)
        {
            // Goes up to the device object, so a screen or other child works too. A null argument
            // throws a NullReferenceException here.
            hmiDevice = hmiDevice.Device;
            IList dlfs = DAHelper.LoadObjects((IHmiObjectManagerDataAccess)this.ManagerHost[TypeResolver.DeviceLanguageFontSetting],
                        new MemberSelector(new IMemberSelectorFilter[]
                                               {
                                                   new DeviceNumberFilter(hmiDevice.DeviceNumber),
                                                   new ExcludeFilter(true, true, true)
                                               }, null),
                                               true);

            FontResource fontResource = new FontResource(Context, hmiDevice.DeviceNumber);
            // One font per language, taken from the default font setting of each language for this
            // device.
            foreach (IHmiDeviceLanguageFontSetting setting in dlfs)
            {
                fontResource[setting.Name] = setting.DefaultFont;
            }
            return SetHmiFontList(hmiDevice.DeviceNumber, fontResource);
        }

        /// <summary>
        /// Get the system folder for device independent HmiFontLists.
        /// </summary>
        /// <value>The system folder.</value>
        private HmiObjectHandle SystemFolder
        {
            get
            {
                IHmiObject prototype = GetHmiPrototype();
                if (prototype != null) // Ziel ist Nicht Cross, kann ein FontListsManager ohne Config sein
                {
                    IHmiObject res = GetDefaultSystemFolder(prototype.Handle);
                    if (res != null)
                    {
                        return res.Handle;
                    }
                }
                // Thrown when there is no prototype or no default system folder. In that case
                // device independent lists cannot be created.
                throw new Exception(String.Format("Could not get the System Folder for {0}", HmiType.Name));
            }
        }

        /// <summary>
        /// Get the handle of the system folder for device specific HmiFontLists.
        /// </summary>
        /// <returns>handle of the system folder</returns>
        private HmiObjectHandle GetDeviceSpecificSystemFolder(int currentDeviceNumber)
        {
            IList systemFolders = GetAllSystemFolders();
            HmiObjectHandle systemFolderHandle = HmiObjectHandle.Empty;

            if (systemFolders != null && systemFolders.Count > 0)
            {
                foreach (IHmiObject systemFolder in systemFolders)
                {
                    // The folder name must match the one registered in AddFolderInformation. If no
                    // folder matches, an empty handle is returned.
                    if (systemFolder.InternalName == "DeviceSpecificScreenFontLists" && systemFolder.DeviceNumber == currentDeviceNumber)
                    {
                        systemFolderHandle = systemFolder.Handle;
                        break;
                    }
                }
            }
            return systemFolderHandle;
        }

        /// <summary>
        /// Create a deviceSpecificHmiFontList and set language specific fonts on it.
        /// </summary>
        /// <param name="deviceNumber">The device number for which the font lists shall be created.</param>
        /// <param name="initFontResource">A FontResource which is used after Creation for initialization.</param>
        /// <returns>The created font list.</returns>
        private IHmiObject CreateDeviceSpecificHmiFontList(int deviceNumber, IFontResource initFontResource)
        {
            ListDictionary cargo = new ListDictionary();

            if (initFontResource != null)
            {
                cargo.Add("iFontResource", initFontResource);
            }
            // The "iFontResource" key must match the one used for device independent creation in
            // SetHmiFontList.
            return CreateHmiObject(this.GetDeviceSpecificSystemFolder(deviceNumber), null, cargo) as IHmiFontList;
        }

        /// <summary>
        /// Called after the project language was deleted.
        /// </summary>
        /// <param name="sender">The MXS object which created the event.</param>
        /// <param name="args">Is a HmiObjectEventArgs.</param>
        private void OnProjectLanguage_Removed(object sender, HmiObjectEventArgs args)
        {
            if (args != null)
            {
                IHmiObjectState objectState = args.Object as IHmiObjectState;
                if (objectState != null)
                {
                    // The ObjectDeletedEvent may report objects that are not marked deleted. Only
                    // deleted project languages are handled.
                    if (objectState.Deleted)
                    {
                        IProjectLanguage projectLanguage = args.Object as IProjectLanguage;
                        if (projectLanguage != null)
                        {
                            UpdateFontListsForProjectLanguage(projectLanguage, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called after the project language was created.
        /// </summary>
        /// <param name="sender">The MXS object which created the event.</param>
        /// <param name="args">Is a HmiObjectEventArgs.</param>
        private void OnProjectLanguage_Added(object sender, HmiObjectEventArgs args)
        {
            if (args != null)
            {
                IHmiObjectState objectState = args.Object as IHmiObjectState;
                if (objectState != null)
                {
                    // Modified languages are treated like added ones, so their font entry is reset
                    // from the reference font.
                    if (objectState.Created || objectState.Modified)
                    {
                        IProjectLanguage projectLanguage = args.Object as IProjectLanguage;
                        if (projectLanguage != null)
                        {
                            UpdateFontListsForProjectLanguage(projectLanguage, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update all font lists for the given project language.
        /// </summary>
        /// <param name="projectLanguage">The project language that changed.</param>
        /// <param name="isRemoved">True if th project language was deleted.</param>
        private void UpdateFontListsForProjectLanguage(IProjectLanguage projectLanguage, bool isRemoved)
        {
            MemberSelector selector = new MemberSelector(
                new ArrayList
                    {
                        new HmiObjectStateFilter(HmiObjectStates.DeletedAll, false),
                        new ExcludeFilter(false, true, true)
                    },
                    null);

            IList fontLists = DAHelper.LoadObjects(this, selector, true);

            if (fontLists != null)
            {
                try
                {
                    if (isRemoved)
                    {
                        foreach (IHmiFontList fontList in fontLists)
                        {
                            // Setting null removes the language's font from every list that is not
                            // deleted.
                            fontList.SetFont(projectLanguage.Name, null);
                        }
                    }
                    else
                    {
                        string referenceName = ProjectLanguageManager.ReferenceLanguageName;
                        foreach (IHmiFontList list in fontLists)
                        {
                            // A new language gets the list's own reference font, with fallback, so
                            // each list stays consistent with itself.
                            Font referenceFont = list.FontResource.GetFontWithFallback(referenceName);
                            list.SetFont(projectLanguage.Name, referenceFont);
                        }
                    }

                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (SystemException systemException)
                {
                    FontDebug.LogException(this, systemException);
                    throw;
                }
            }
        }

        /// <summary>
        /// Called before the device size changes
        /// </summary>
        /// <param name="sender">The HmiDevice, which size has to beb changes.</param>
        /// <param name="e">The old and the new HmiDevice size.</param>
        private void OnPreDeviceSizeChanged(object sender, DeviceTypeChangeEventArgs e)
        {
            IHmiDevice device = sender as IHmiDevice;
            if (device != null && e != null)
            {
                OnDeviceChanged(device, e.OldScreenSize, device.ScreenSize);
            }
        }

        /// <summary>
        /// On the device size changed update the font lists for the given device. This is done by multiplying the fonts with
        /// a factor calculated from new screen size divided by the old one.
        /// </summary>
        /// <param name="sender">The HmiDevice, which size has to beb changes.</param>
        /// <param name="oldScreenSize">The old HmiDevice size.</param>
        /// <param name="newScreenSize">The new HmiDevice size.</param>
        private void OnDeviceChanged(IHmiDevice sender, Size oldScreenSize, Size newScreenSize)
        {
            bool fitScreenOnDeviceChange = true;
            ICustomizationService custServ =
               Context.GetService(typeof(ICustomizationService)) as ICustomizationService;
            if (custServ != null)
            {
                object setting = custServ.GetSetting(CustomizationTypes.General, "FitScreenOnDeviceChange");
                // Scaling is on by default. Only an explicit false setting turns it off. A missing
                // or non-bool value keeps scaling on.
                if ((setting is bool) && (!((bool)setting)))
                {
                    fitScreenOnDeviceChange = false;
                }
            }
            if (fitScreenOnDeviceChange)
            {
                // calculate Factor
                double factor = FontGenerator.CalculateFontScaleFactor(oldScreenSize, newScreenSize);

                UpdateHmiFontListsOnDeviceChange(sender, factor);
            }
        }

        /// <summary>
        /// On the device size changed update the font lists for the given device. This is done by multiplying the fonts with
        /// the given factor.
        /// </summary>
        /// <param name="hmiDevice">The device which needs updated font lists.</param>
        /// <param name="factor">The scale factor by multiplying the fonts with.</param>
        private void UpdateHmiFontListsOnDeviceChange(IHmiObject hmiDevice, double factor)
        {
            MemberSelector selector = new MemberSelector(
               new ArrayList
                   {
                       new DeviceNumberFilter(hmiDevice.DeviceNumber),
                       new HmiObjectStateFilter(HmiObjectStates.DeletedAll, false),
                       new ExcludeFilter(false, true, true)
                   },
                   null);

            if (selector != null)
            {
                IList fontLists = DAHelper.LoadObjects(this, selector, true);

                if (fontLists != null)
                {
                    try
                    {
                        // Only lists of this device are rescaled. Device independent lists keep
                        // their sizes.
                        foreach (HmiFontList fontList in fontLists)
                        {
                            IFontResource fontResource = fontList.FontResource;
                            foreach (string lang in fontResource.GetLanguages())
                            {
                                Font origFont = fontResource[lang];

                                if (origFont != null)
                                {
                                    int fontSize = 0;
                                    try
                                    {
                                        // As in ScaleFonts, the truncated int size is only used
                                        // for comparison; origFont.Size is scaled. For example,
                                        // 10.5pt with a factor of 1.5 is normalized from 15.75.
                                        fontSize = (int)origFont.Size;
                                        // use the same calculation as in FontGenerator to avoid rounding and other
                                        // surprising effects
                                        int actualFontSize = FontGenerator.GetNormalizedFontSize(origFont.Size * factor);
                                        if (fontSize != actualFontSize)
                                        {
                                            // The new font keeps the family, style, unit, charset
                                            // and vertical flag. Only the size changes.
                                            fontList.SetFont(lang, new Font(origFont.FontFamily, actualFontSize,
                                                                            origFont.Style, origFont.Unit,
                                                                            origFont.GdiCharSet,
                                                                            origFont.GdiVerticalFont));
                                        }
                                    }
                                    catch (OverflowException overflowException)
                                    {
                                        FontDebug.LogException(this, overflowException);
                                        throw;
                                    }
                                }
                            }
                        }
                    }
                    catch (SystemException systemException)
                    {
                        FontDebug.LogException(this, systemException);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Find or create a font list.
        /// </summary>
        /// <param name="deviceNumber">Device number; if 0, a device independent font
        /// list will be found or created.
        /// </param>
        /// <param name="fontResource">IFontResource containing fonts for all project
        /// languages (optionally a font list may not contain all project languages).
        /// </param>
        /// <returns>
        /// The searched for IHmiFontList.
        /// </returns>
        public IHmiFontList SetHmiFontList(int deviceNumber, IFontResource fontResource)
        {
            try
            {
                // Completing first makes the search match only on the full set of project
                // languages. The cast to FontResource below assumes an IFontResource with that
                // concrete type.
                fontResource = CompleteFontResource(fontResource);

                IHmiFontList fontList = SearchFontList(deviceNumber, fontResource);
                if (fontList == null)
                {
                    ((FontResource)fontResource).Context = this.Context;
                    ((FontResource)fontResource).DeviceNumber = deviceNumber;

                    // Device number 0 means a device independent list in the system folder. Any
                    // other number means a device specific list in that device's folder.
                    if (deviceNumber == 0) //device independent
                    {
                        ListDictionary cargo = new ListDictionary();
                        cargo.Add("iFontResource", fontResource);
                        fontList = CreateHmiObject(SystemFolder, null, cargo) as HmiFontList;
                    }
                    else //device specific
                    {
                        fontList = CreateDeviceSpecificHmiFontList(deviceNumber, fontResource) as HmiFontList;
                    }

                    if (fontList == null)
                    {
                        throw new InvalidOperationException(
                            "SetHmiFontList: Fatal error while creating font list!");
                    }
                }
                return fontList;
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception exc)
            {
                FontDebug.LogException(this, exc);
                throw;
            }
        }

        /// <summary>
        /// Search a font list.
        /// </summary>
        /// <param name="deviceNumber">Device number; if 0, a device independent font
        /// list will be found or created.
        /// </param>
        /// <param name="fontResource">IFontResource containing fonts for all project
        /// languages (optionally a font list may not contain all project languages).</param>
        /// <returns>
        /// The searched for IHmiFontList.
        /// </returns>
        private IHmiFontList SearchFontList(int deviceNumber, IFontResource fontResource)
        {
            MemberSelector selector = new MemberSelector(
                new ArrayList
                    {
                        new HmiObjectStateFilter(HmiObjectStates.DeletedAll, false),
                        new DeviceNumberFilter(deviceNumber),
                        new FontListFilter(ProjectLanguageManager, fontResource),
                        new ExcludeFilter(false, true, true)
                    },
                    null);

            IHmiFontList result = null;
            // Loads at most 10 matches. When there are several, the one with the most back
            // references wins. On a tie, the first one loaded is kept because the comparison is
            // strict.
            IList fontLists = DAHelper.LoadObjects(this.DataAccess, selector, 10, true);
            if (fontLists != null)
            {
                int fontListCount = fontLists.Count;
                if (fontListCount > 0)
                {
                    if (fontListCount == 1)
                    {
                        result = fontLists[0] as IHmiFontList;
                    }
                    else
                    {
                        // Starting at -1 means a list with no back references can still be chosen.
                        int maxmimumLinks = -1;

                        // take the one with maximum links
                        foreach (object fl in fontLists)
                        {
                            IHmiFontList hmiFontList = fl as IHmiFontList;
                            if (hmiFontList != null)
                            {
                                int linkCount = hmiFontList.BackReferences != null ? hmiFontList.BackReferences.Count : 0;
                                if (linkCount > maxmimumLinks)
                                {
                                    maxmimumLinks = linkCount;
                                    result = hmiFontList;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Scale the fonts in the given font resource by the given factor.
        /// </summary>
        /// <param name="fontResource">Font resource with fonts that should be scaled.</param>
        /// <param name="scaleFactor">Factor to scale the fonts with.</param>
        private static void ScaleFonts(IFontResource fontResource, double scaleFactor)
        {
            bool isScalingNeeded = false;
            try
            {
                // Rounds the factor to four decimals so tiny floating errors still count as 100
                // percent. For example, 0.99999 gives 9999.9 + 0.5, which truncates to 10000, so
                // nothing is scaled. An overflow leaves isScalingNeeded false, and the fonts stay
                // as they are.
                int intFactor = checked((int)((scaleFactor * 10000d) + 0.5));
                if (intFactor != 10000) // if the factor is equal to 100 percent, nothing is to be done
                {
                    isScalingNeeded = true;
                }
            }
            catch (OverflowException)
            {
            }

            if (isScalingNeeded)
            {
                foreach (string lang in fontResource.GetLanguages())
                {
                    Font origFont = fontResource[lang];
                    if (origFont != null)
                    {
                        // The current size is truncated to an int only to compare it with the
                        // normalized result. For example, 10.5pt scaled by 2.0 is normalized from
                        // 21.0. The font is replaced only when that result differs from 10.
                        int fontSize = (int)(origFont.Size);
                        // use the same calculation as in FontGenerator to avoid rounding and other
                        // surprising effects
                        int actualFontSize = FontGenerator.GetNormalizedFontSize(origFont.Size * scaleFactor);
                        if (fontSize != actualFontSize)
                        {
                            fontResource[lang] = new Font(
                                origFont.FontFamily,
                                actualFontSize,
                                origFont.Style,
                                origFont.Unit,
                                origFont.GdiCharSet,
                                origFont.GdiVerticalFont);
                        }
                    }
                }
            }
        }

        #region Private members

        /// <summary>
        /// Project language manager that contains the language names
        /// relevant for this manager.
        /// </summary>
        internal IProjectLanguageManager ProjectLanguageManager
        {
            get
            {
                // Loaded lazily and cached. The method throws instead of returning null.
                if (projectLanguageManager == null)
                {
                    projectLanguageManager = ManagerHost[TypeResolver.TextLanguage] as IProjectLanguageManager;
                    if (projectLanguageManager == null)
                    {
                        throw new InvalidOperationException(
                            "Fatal error: Unable to get the IProjectLanguageManager from the manager host!");
                    }
                }
                return projectLanguageManager;
            }
        }

        /// <summary>
        /// Customization service of the main project
        /// </summary>
        private ICustomizationService MainCustomizationService
        {
            get
            {
                if (mainCustomizationService == null)
                {
                    mainCustomizationService = UtahApplication.MainProjectContext.GetService(typeof(ICustomizationService)) as ICustomizationService;
                    if (mainCustomizationService == null)
                    {
                        throw new InvalidOperationException(
                            "Fatal error: Unable to get the ICustomizationService from the main project!");
                    }
                }
                return mainCustomizationService;
            }
        }

        /// <summary>
        /// The project language manager that contains the project languages.
        /// </summary>
        private IProjectLanguageManager projectLanguageManager;

        /// <summary>
        /// The MainCustomizationService for the mainproject.
        /// </summary>
        private ICustomizationService mainCustomizationService;

        /// <summary>
        /// Indicades whether the 'SameFontForAllLanguages' option is set or not.
        /// </summary>
        private bool IsSameFontForAllLanguages
        {
            get
            {
                bool isSameLanguageFont = false;
                // A missing or non-bool setting counts as false. MainCustomizationService throws
                // if the service is unavailable.
                bool? setting = MainCustomizationService.GetSetting(CustomizationTypes.Misc, "SameFontForAllLanguages") as bool?;
                if (setting != null)
                {
                    isSameLanguageFont = (bool)setting;
                }
                return isSameLanguageFont;
            }
        }

        /// <summary>
        /// Complete the given font resource to contain fonts for all project languages.
        /// </summary>
        /// <param name="fontResource">IFontResource that needs be completed.</param>
        /// <returns>Completed IFontResource.</returns>
        internal IFontResource CompleteFontResource(IFontResource fontResource)
        {
            // Adds a font for every project language that fontResource lacks and drops fonts for
            // languages that are not project languages. The resource passed in is changed in place
            // and also returned. If GetLanguages returns null, the resource comes back unchanged.
            using (IHmiObjectCollection projectLanguages = ProjectLanguageManager.GetLanguages())
            {
                if (projectLanguages != null)
                {
                    // Get map of existing language css: language -> nothing
                    Dictionary<string, object> langCss = new Dictionary<string, object>(fontResource.Count);
                    foreach (string lang in fontResource.GetLanguages())
                    {
                        langCss.Add(lang, null);
                    }

                    // Look for css of project languages missing in css list; add them if found        
                    Font projectReferenceFont = null;
                    // Every project language name is removed from langCss. After the loop, langCss
                    // holds only the languages that are not project languages.
                    foreach (ILanguage projectLanguage in projectLanguages)
                    {
                        // found current project language in lang css?
                        langCss.Remove(projectLanguage.Name);
                        if (!fontResource.ContainsLanguage(projectLanguage.Name))
                        {
                            // The reference font is looked up at most once, and only if some
                            // language is missing. Every missing language then gets that same Font
                            // instance.
                            if (projectReferenceFont == null)
                            {
                                projectReferenceFont = fontResource.GetFontWithFallback(ProjectLanguageManager.ReferenceLanguageName);
                            }
                            fontResource[projectLanguage.Name] = projectReferenceFont;
                        }
                    }

                    // found languages that are not project languages; remove them from css list
                    foreach (string lang in langCss.Keys)
                    {
                        fontResource.RemoveFont(lang);
                    }
                }
            }
            return fontResource;
        }

        #endregion Private members
    }
}
