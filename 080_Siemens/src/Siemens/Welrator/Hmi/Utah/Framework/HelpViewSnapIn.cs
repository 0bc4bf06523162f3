/*
 * Provides the application's help integration: it decides at attach time whether online help is
 * available, creates the help menu items and toolbar, and routes help commands to the index,
 * contents, search and tooltip settings. Topic requests arrive as a numeric map ID or a URL; the
 * DisplayTopic overloads turn a map ID into a URL through the help provider, split a
 * "file::/topic" string into file and topic, fall back to the default help file, and pass the
 * joined string to HTMLHelp. If that display throws, they retry once with the file's default page.
 * The help provider and the default help file name are fetched when first needed and cached in
 * fields, and a culture change clears the cached file name. DoPostAttach reads the menu item
 * fields, so it initializes them only after DoCreateResources has filled them.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using System.IO;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.Threading;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// Attributes mark the class for the snap-in host; the Startup attribute applies it to all
    /// project targets with default and basic-service options.
    /// </summary>
    [UtahSnapIn]
    [UtahGlobal]
    [Startup(ProjectTargets.All, StartupAttribute.StartupOptions.Default | StartupAttribute.StartupOptions.BasicServices)]
    public class HelpViewSnapIn : SnapInBase
    {
        /// <summary>
        /// The five menu item fields are filled by CreateMenuItems from the resource manager and
        /// stay null when it is absent or a resource is not a menu item; DeleteMenuItems releases
        /// them on detach.
        /// </summary>
        IMenuItemResource helpIndexItem = null;
        IMenuItemResource helpContentsItem = null;
        IMenuItemResource helpSearchItem = null;
        IMenuItemResource helpEnableTipsItem = null;
        IMenuItemResource helpAutoExpandTipsItem = null;
        /// <summary>
        /// Looked up in DoCreateResources and made visible there when found.
        /// </summary>
        IToolBarResource toolbarHelp = null;
        /// <summary>
        /// Empty means "not yet resolved": the HelpFile getter then reloads it from the help
        /// provider, and OnCultureChanged resets it to empty so the next use picks up the file for
        /// the new culture.
        /// </summary>
        private string helpFile = string.Empty;
        /// <summary>
        /// Filled on first access through the HelpManager property.
        /// </summary>
        private HmiHelpProvider helpManager = null;
        /// <summary>
        /// Set in DoAttach when the configuration reports Feature.OnlineHelp; it gates the public
        /// DisplayTopic overloads, culture handling, help initialization and the enabling of help
        /// menu items.
        /// </summary>
        private bool isOnlineHelpEnabled = false;

        /// <summary>
        /// Combined in the private DisplayTopic with the base directory and the UI culture name to
        /// locate help files given as a bare name.
        /// </summary>
        public const string HelpFolder = "Help";
        public const string HelpFileName = "WCFNortaVelInformationSystem";
        public const string HelpFileExtension = "chm";
        public const string ToolTipFileName = "ToolTip";

        public HelpViewSnapIn() : base() { }

        #region Public Properties

        /// <summary>
        /// gets the value indicating if online help/documentation is available
        /// for an installed UTAH software
        /// </summary>
        public bool IsOnlineHelpEnabled
        {
            get { return isOnlineHelpEnabled; }
        }

        /// <summary>
        /// Passes isDefaultPage as false, so a failed display falls back once to the default page
        /// of HelpFile; does nothing when online help is disabled.
        /// </summary>
        public void DisplayTopic(string topicURL)
        {
            if (isOnlineHelpEnabled)
            {
                DisplayTopic(topicURL, false);
            }
        }

        /// <summary>
        /// A null or empty url counts as a request for the default page, so a failure is logged
        /// without a retry; for example DisplayTopic("", file) opens the file with no topic suffix.
        /// </summary>
        public void DisplayTopic(string url, string helpFile)
        {
            if (isOnlineHelpEnabled)
            {
                DisplayTopic(url, helpFile, string.IsNullOrEmpty(url) ? true : false);
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Uses the cached default help file; returns false when online help is off or no topic URL
        /// was found.
        /// </summary>
        public bool DisplayTopic(int mapID)
        {
            bool showingHelp = false;

            if (isOnlineHelpEnabled)
            {
                showingHelp = DisplayTopic(mapID, HelpFile);
            }
            return showingHelp;
        }

        public bool DisplayTopic(int mapID, string helpFile)
        {
            bool showingHelp = false;

            if (isOnlineHelpEnabled)
            {
                try
                {
                    if (HelpManager != null)
                    {
                        // The provider maps the numeric ID to a URL within the given help file.
                        string url = HelpManager.GetUrlFromHelpId(mapID, helpFile);
                        if (url.Length > 0)
                        {
                            // Everything up to "::" and any leading slashes are removed so only
                            // the topic path remains; for example "a.chm::/b/c.htm" becomes
                            // "b/c.htm", while "/c.htm" without "::" becomes "c.htm".
                            int startIndex = url.IndexOf("::");
                            url = (startIndex > -1 ? url.Substring(startIndex + 2) : url).TrimStart('/');
                            if (url.Length > 0)
                            {
                                // The public overload joins the topic back to helpFile with "::/"
                                // before display.
                                DisplayTopic(url, helpFile);
                                // Set once the topic has been handed over; display errors past
                                // this point are caught inside the display overload and do not
                                // reach this method.
                                showingHelp = true;
                            }
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (StackOverflowException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Other errors are logged, then the default page of helpFile is shown;
                    // showingHelp stays false.
                    ErrorService.AddMessageToLogFile((object)this, ex);
                    DisplayTopic(string.Empty, helpFile);
                }
            }

            return showingHelp;
        }

        #endregion Public Methods

        #region Private Properties

        private string HelpFile
        {
            get
            {
                // Re-reads the provider's file only while the cached name is empty; a provider
                // that is missing leaves it empty.
                if (helpFile.Length == 0 && HelpManager != null)
                {
                    helpFile = HelpManager.HelpFile;
                }
                return helpFile;
            }
            set
            {
                helpFile = value;
            }
        }

        private HmiHelpProvider HelpManager
        {
            get
            {
                if (helpManager == null)
                {
                    // Requested under the IHmiHelpManager service key but cast to the concrete
                    // HmiHelpProvider; if the service is missing or of another type the field
                    // stays null and the lookup repeats on the next access.
                    helpManager = ((IServiceProvider)Context).GetService(typeof(IHmiHelpManager)) as HmiHelpProvider;
                }
                return helpManager;
            }
        }

        #endregion Private Properties

        #region Private Methods

        private void DisplayTopic(string topicURL, bool isDefaultPage)
        {
            string url;
            string currentHelpFile = "";

            // Example: "Guide.chm::/intro.htm" yields the file "Guide.chm" and the topic
            // "intro.htm".
            int pos = topicURL.IndexOf("::/");
            if (pos > -1)
            {
                url = topicURL.Substring(pos + 3);
                currentHelpFile = topicURL.Substring(0, pos);
                // A file name with no slash or backslash is treated as a bare name and resolved to
                // BaseDirectory\Help\<UI culture>\name, for example ...\Help\de-DE\Guide.chm;
                // without a configuration service the bare name is kept.
                if (currentHelpFile.IndexOfAny(new char[] { '\\', '/' }) <= -1)
                {
                    IConfiguration config = ((IServiceProvider)Context).GetService(typeof(IConfiguration)) as IConfiguration;
                    if (config != null)
                        currentHelpFile = Path.Combine(Path.Combine(Path.Combine(config.BaseDirectory, HelpFolder),
                           Thread.CurrentThread.CurrentUICulture.Name), currentHelpFile);
                }
            }
            else
            {
                // Without "::/" the whole string is a topic in the default help file.
                url = topicURL;
            }

            if (currentHelpFile.Length > 0)
                DisplayTopic(url, currentHelpFile, isDefaultPage);
            else
                DisplayTopic(url, HelpFile, isDefaultPage);
        }

        private void DisplayTopic(string url, string helpFile, bool isDefaultPage)
        {
            try
            {
                // A null or empty file falls back to the cached default help file.
                if (string.IsNullOrEmpty(helpFile))
                    helpFile = HelpFile;
                // The call is logged before display, so a failed display is still recorded.
                HelpManager.LogHelpCall(helpFile, url);
                // Backslashes become forward slashes before the topic is appended; "C:\h\a.chm"
                // with topic "t.htm" becomes "C:/h/a.chm::/t.htm".
                string displayedHelp = helpFile.Replace('\\', '/');
                // An empty url opens the help file at its default page.
                if (!string.IsNullOrEmpty(url))
                    displayedHelp = displayedHelp + "::/" + url;
                HTMLHelp.DisplayTopic(0, displayedHelp);
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile((object)this, ex);
                // The retry passes isDefaultPage as true, so if the default page also fails the
                // recursion stops after one more attempt.
                if (!isDefaultPage)
                {
                    DisplayTopic(string.Empty, HelpFile, true);
                }
            }
        }

        private void CreateMenuItems()
        {
            if (ResourceManager != null)
            {
                ResourceManager.CreateResource(Context, this);
                // Resources are looked up by name and this type; a missing or differently typed
                // resource leaves the field null.
                helpIndexItem = ResourceManager.GetResource("HelpIndexItem", GetType()) as IMenuItemResource;
                helpContentsItem = ResourceManager.GetResource("HelpContentsItem", GetType()) as IMenuItemResource;
                helpSearchItem = ResourceManager.GetResource("HelpSearchItem", GetType()) as IMenuItemResource;
                helpEnableTipsItem = ResourceManager.GetResource("HelpEnableToolTipsItem", GetType()) as IMenuItemResource;
                helpAutoExpandTipsItem = ResourceManager.GetResource("HelpAutoExpandToolTipsItem", GetType()) as IMenuItemResource;
            }
        }

        private void DeleteMenuItems()
        {
            ReleaseMenu(helpIndexItem);
            ReleaseMenu(helpContentsItem);
            ReleaseMenu(helpSearchItem);
            ReleaseMenu(helpEnableTipsItem);
            ReleaseMenu(helpAutoExpandTipsItem);
        }

        private void CheckMenuItem(IMenuItemResource menu, bool check)
        {
            if (menu != null)
                menu.Checked = check;
        }

        private void ReleaseMenu(IMenuItemResource menu)
        {
            // The null check lets DeleteMenuItems run for items that were never created.
            if (menu != null)
            {
                menu.Release();
                menu = null;
            }
        }

        private void OnHelpIndex()
        {
            string helpFile = HelpFile;
            // A relative help file is resolved against BaseDirectory in a local copy; the cached
            // HelpFile value is not changed.
            if (!Path.IsPathRooted(helpFile))
            {
                IConfiguration config = ((IServiceProvider)Context).GetService(typeof(IConfiguration)) as IConfiguration;
                if (config != null)
                    helpFile = Path.Combine(config.BaseDirectory, helpFile);
            }

            HTMLHelp.DisplayIndex(0, helpFile, "");
        }

        private void OnHelpContents()
        {
            string helpFile = HelpFile;
            // Same relative-path resolution as the index command, then the table of contents is
            // opened.
            if (!Path.IsPathRooted(helpFile))
            {
                IConfiguration config = ((IServiceProvider)Context).GetService(typeof(IConfiguration)) as IConfiguration;
                if (config != null)
                    helpFile = Path.Combine(config.BaseDirectory, helpFile);
            }

            HTMLHelp.DisplayTOC(0, helpFile);
        }

        private void OnHelpSearch()
        {
            string helpFile = HelpFile;
            if (!Path.IsPathRooted(helpFile))
            {
                IConfiguration config = ((IServiceProvider)Context).GetService(typeof(IConfiguration)) as IConfiguration;
                if (config != null)
                    helpFile = Path.Combine(config.BaseDirectory, helpFile);
            }

            // A default query structure opens the search page without a preset query.
            HTMLHelp.HH_FTS_QUERY searchQuery = new HTMLHelp.HH_FTS_QUERY();
            HTMLHelp.DisplaySearch(0, helpFile, ref searchQuery);
        }

        private void OnHelpAutoExpandToolTips()
        {
            if (HelpManager != null)
            {
                // The item's current Checked state is stored in the provider and saved as the user
                // setting "AutoToolTipExpansion", which DoPostAttach reads back.
                HelpManager.AutoToolTipExpansion = helpAutoExpandTipsItem.Checked;
                ICustomizationService customizationService = ((IServiceProvider)Context).GetService(typeof(ICustomizationService)) as ICustomizationService;
                if (customizationService != null)
                    customizationService.SaveSetting(CustomizationTypes.User, "AutoToolTipExpansion", HelpManager.AutoToolTipExpansion);
            }
        }

        private void OnHelpEnableToolTips()
        {
            if (HelpManager != null)
            {
                // Stores the item's Checked state, saves it as the user setting "EnableToolTips",
                // then raises OnToolTipsEnabledChanged so listeners can react.
                HelpManager.AreToolTipsEnabled = helpEnableTipsItem.Checked;
                ICustomizationService customizationService = ((IServiceProvider)Context).GetService(typeof(ICustomizationService)) as ICustomizationService;
                if (customizationService != null)
                    customizationService.SaveSetting(CustomizationTypes.User, "EnableToolTips", HelpManager.AreToolTipsEnabled);
                EventManager["OnToolTipsEnabledChanged"].Targets.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnCultureChanged(object sender, EventArgs args)
        {
            if (isOnlineHelpEnabled)
            {
                // Clearing the name makes HelpFile re-read the provider's file on next use; open
                // help windows are closed. The handler is subscribed in DoPostAttach only when
                // online help is enabled and removed in DoDetach.
                HelpFile = string.Empty;
                HTMLHelp.CloseAll(0);
            }
        }

        private bool CheckVisibility(object sender, CommandArgs commandArgs)
        {
            bool handled = false;
            // Only this update command is reported as handled; the auto-expand item is enabled
            // when tooltips are enabled, and disabled when online help is off.
            if (commandArgs.CommandID.Equals("OnHelpAutoExpandToolTipsID.UpdateCommandUI"))
            {
                if (isOnlineHelpEnabled)
                {
                    if (HelpManager != null)
                        ((IMenuItemResource)sender).Enabled = HelpManager.AreToolTipsEnabled;
                }
                else
                {
                    ((IMenuItemResource)sender).Enabled = false;
                }

                handled = true;
            }
            else if (!isOnlineHelpEnabled)
            {
                // With online help off the index, contents and search items are disabled, but
                // handled stays false.
                if (commandArgs.CommandID.Equals("OnHelpIndexID.UpdateCommandUI") ||
                    commandArgs.CommandID.Equals("OnHelpContentsID.UpdateCommandUI") ||
                    commandArgs.CommandID.Equals("OnHelpSearchID.UpdateCommandUI"))
                {
                    ((IMenuItemResource)sender).Enabled = false;
                }
            }

            return handled;
        }
        #endregion Private Methods

        #region SnapIn Overrides

        protected override bool DoAttach()
        {
            if (Context != null)
            {
                IConfiguration configuration = ((IServiceProvider)Context).GetService(typeof(IConfiguration)) as IConfiguration;
                // A missing configuration service leaves online help disabled.
                if (configuration != null && configuration.IsFeatureSupported(Feature.OnlineHelp))
                {
                    isOnlineHelpEnabled = true;
                }
            }
            // The snap-in registers with the host whether or not online help is enabled.
            SnapInHost.Add(GetType(), this);
            return true;
        }

        protected override void DoCreateResources()
        {
            ResourceManager.CreateResource(Context, this);
            CreateMenuItems();
            toolbarHelp = ResourceManager.GetResource("Help.ToolBar", this.GetType()) as IToolBarResource;
            if (toolbarHelp != null)
                toolbarHelp.VisibleState = true;
        }

        protected override void DoDetach()
        {
            IEventManager eventManager = ((IServiceProvider)Context).GetService(typeof(IEventManager)) as IEventManager;
            if (eventManager != null)
            {
                eventManager["CultureChanged"].Targets -= new HmiObjectEventHandler(OnCultureChanged);
            }
            DeleteMenuItems();
        }

        protected override void DoPostAttach()
        {
            if (isOnlineHelpEnabled)
            {
                #region Initializing auto expand help tips menu item
                if (helpAutoExpandTipsItem != null)
                {
                    // The setting defaults to true when there is no customization service or when
                    // the stored value is missing or not a bool, since the "as Nullable<bool>"
                    // cast yields null for other types.
                    bool? status = true;
                    ICustomizationService customizationService = ((IServiceProvider)Context).GetService(typeof(ICustomizationService)) as ICustomizationService;
                    if (customizationService != null)
                    {
                        status = customizationService.GetSetting(CustomizationTypes.User, "AutoToolTipExpansion") as Nullable<bool>;
                        if (status.HasValue == false) status = true;
                    }
                    if (HelpManager != null)
                    {
                        HelpManager.AutoToolTipExpansion = status.Value;
                    }
                    helpAutoExpandTipsItem.Checked = status.Value;
                }
                #endregion Initializing auto expand help tips menu item
                IEventManager eventManager = ((IServiceProvider)Context).GetService(typeof(IEventManager)) as IEventManager;
                if (eventManager != null)
                {
                    eventManager["CultureChanged"].Targets += new HmiObjectEventHandler(OnCultureChanged);
                }
            }

            #region Initializing enable help tips menu item
            // Unlike auto-expansion, the enable-tooltips item is initialized even when online help
            // is disabled, using the same default-to-true rule.
            if (helpEnableTipsItem != null)
            {
                bool? status = true;
                ICustomizationService customizationService = ((IServiceProvider)Context).GetService(typeof(ICustomizationService)) as ICustomizationService;
                if (customizationService != null)
                {
                    status = customizationService.GetSetting(CustomizationTypes.User, "EnableToolTips") as Nullable<bool>;
                    if (status.HasValue == false) status = true;
                }
                if (HelpManager != null)
                {
                    HelpManager.AreToolTipsEnabled = status.Value;
                }
                helpEnableTipsItem.Checked = status.Value;
            }
            #endregion Initializing enable help tips menu item
        }

        protected override bool DoCommand(object sender, CommandArgs commandArgs)
        {
            bool handled = false;
            // Command IDs are matched exactly; each known ID is reported as handled, and
            // "Help.Initialize" counts as handled even when the provider is missing or help is
            // disabled.
            if (commandArgs.CommandID.Equals("OnHelpIndexID"))
            {
                OnHelpIndex();
                handled = true;
            }
            else if (commandArgs.CommandID.Equals("OnHelpContentsID"))
            {
                OnHelpContents();
                handled = true;
            }
            else if (commandArgs.CommandID.Equals("OnHelpSearchID"))
            {
                OnHelpSearch();
                handled = true;
            }
            else if (commandArgs.CommandID.Equals("OnHelpEnableToolTipsID"))
            {
                OnHelpEnableToolTips();
                handled = true;
            }
            else if (commandArgs.CommandID.Equals("OnHelpAutoExpandToolTipsID"))
            {
                OnHelpAutoExpandToolTips();
                handled = true;
            }
            else if (commandArgs.CommandID.Equals("Help.Initialize"))
            {
                if (HelpManager != null && isOnlineHelpEnabled)
                {
                    HelpManager.InitializeOnlineHelp();
                }

                handled = true;
            }
            // Any unhandled ID ending in ".UpdateCommandUI", such as
            // "OnHelpIndexID.UpdateCommandUI", is passed to CheckVisibility, whose result becomes
            // the return value.
            if (!handled && commandArgs.CommandID.EndsWith(".UpdateCommandUI"))
            {
                handled = CheckVisibility(sender, commandArgs);
            }

            return handled;
        }

        #endregion SnapIn Overrides
    }
}
