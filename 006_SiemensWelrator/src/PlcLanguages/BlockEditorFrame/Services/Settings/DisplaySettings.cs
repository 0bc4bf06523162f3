/*
 * Caches block-editor display settings from an ISettingsService in a string-keyed dictionary and
 * keeps that cache in step with the service. Initialize fills the cache once. It reads a fixed set
 * of ids, converting some to enums, plus every setting the service lists under
 * "Simatic/Lang/Frame", and it subscribes to change notifications for a subset of ids. Reads go
 * through GetSetting or the indexer, which fall back to an optional Parent instance and then to a
 * default or null. Writes through the indexer either forward to the parent, persist to the
 * service, or only update the local cache, depending on the key. Listeners hear of changes through
 * SettingChanged: raised directly, relayed from the parent, or prompted by a service notification.
 * Dispose removes the parent and service subscriptions.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ilang = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.GeneralResources;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings
{
    /// <summary>
    /// Lookups on an instance whose cache is null go straight to Parent, so an instance that was
    /// never initialized acts as a view of its parent for reads.
    /// </summary>
    public class DisplaySettings : IDisplaySettings, IDisposable
    {
        #region privConstants
        /// <summary>
        /// Key for a flag that Initialize sets to false; it has no service id and changes only
        /// through the indexer's default branch, which raises SettingChanged without persisting
        /// anything.
        /// </summary>
        public const string ReadOnly = "ReadOnly";
        
        /// <summary>
        /// Settings-service ids. Initialize stores each value under a plain key such as
        /// "ShowComments", and SettingsService_SettingChanged maps a notification for each
        /// registered id back to that key.
        /// </summary>
        private const string c_SettingOperandRepresentation = "Simatic/Lang/Frame/DisplaySettings/OperandRepresentation";
        private const string c_SettingOperandRepresentationForBrivobex = "Simatic/Lang/Frame/BRIVOBEX/BrivobexOperandRepresentation";
        private const string c_SettingShowTagCommentsForBrivobex = "Simatic/Lang/Frame/BRIVOBEX/BrivobexShowTagComments";
        private const string c_SettingShowTagComments = "Simatic/Lang/Frame/DisplaySettings/ShowTagComments";
        private const string c_SettingFLGShowTagComments = "Simatic/Lang/Frame/FLG/ShowTagComments";
        private const string c_SettingShowComments = "Simatic/Lang/Frame/DisplaySettings/ShowComments";
        private const string c_SettingShowFreeformComments = "Simatic/Lang/Frame/DisplaySettings/ShowFreeformComments";
        private const string c_SettingAutomaticOperandBrowser = "Simatic/Lang/Frame/DisplaySettings/AutomaticOperandBrowser";
        private const string c_SettingShowAdditionalSymbolInfo = "Simatic/Lang/Frame/DisplaySettings/ShowAdditionalSymbolInfo";
        private const string c_SettingShowAditionalOperandInfo = "Simatic/Lang/Frame/DisplaySettings/ShowAditionalOperandInfo";
        private const string c_SettingShowSymbolNames = "Simatic/Lang/Frame/DisplaySettings/ShowSymbolNames";
        private const string c_SettingPrintComments = "Simatic/Lang/Frame/DisplaySettings/PrintComments";
        private const string c_SettingMnemnonic = "General/Application/Mnemonic";
        private const string c_SetNetworkTitleAutomatically = "Simatic/Lang/Frame/DisplaySettings/SetNetworkTitleAutomatically";

        private const string GeneralResourcePath = "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Resources.GeneralResources";
        #endregion

        #region privFields
        /// <summary>
        /// Null until Initialize or the first indexer write; Initialize treats a non-null value as
        /// its called-once guard.
        /// </summary>
        private IDictionary<string, object> m_Settings;
        /// <summary>
        /// Set only by Initialize; while it is null, every write that would persist to the service
        /// is skipped.
        /// </summary>
        private ISettingsService m_SettingsService;
        /// <summary>
        /// Fallback for keys missing from m_Settings; assign it only through Parent so that the
        /// event relay subscription follows it.
        /// </summary>
        private IDisplaySettings m_Parent;

        /// <summary>
        /// Built lazily by the GetIconFor overloads and indexed by the enum's integer value, so
        /// only values 0 to 2 here and 0 to 1 for the tag comment icons are valid; others throw
        /// IndexOutOfRangeException.
        /// </summary>
        private ImageResource[] m_OperandRepresentationIcons;
        private ImageResource[] m_FlgShowTagCommentsIcons;

        /// <summary>
        /// Shared by all instances. The first Initialize in the process stores its object here, and
        /// GetSetting returns it for "AutoCompletionDialog" on every instance. Each instance's own
        /// object stays in m_Settings and is what the indexer returns.
        /// </summary>
        private static AutoCompletionWindowSettings s_AutoCompletionWindowSettings;

        /// <summary>
        /// Service ids that got a change handler, kept so Dispose can remove exactly those
        /// handlers.
        /// </summary>
        private LinkedList<string> m_RegisteredSettingsKeys = new LinkedList<string>();
        #endregion

        #region pubMethods
        /// <summary>
        /// Returns the operand representation icon at 16 by 16 logical pixels, scaled to device
        /// size by the DPI helper; the icon array is created on first call and reused afterwards.
        /// </summary>
        public Icon GetIconFor(OperandRepresentationValues operandRepresentation)
        {
            if (m_OperandRepresentationIcons == null)
            {
                m_OperandRepresentationIcons = new ImageResource[3];
                m_OperandRepresentationIcons[0] = new ImageResource(typeof(Ilang), "ICO_IECPL_BlockEdTbOperandRepresentationSymbolicAbsolut");
                m_OperandRepresentationIcons[1] = new ImageResource(typeof(Ilang), "ICO_IECPL_BlockEdTbOperandRepresentationSymbolic");
                m_OperandRepresentationIcons[2] = new ImageResource(typeof(Ilang), "ICO_IECPL_BlockEdTbOperandRepresentationAbsolut");
            }

            return m_OperandRepresentationIcons[(int)operandRepresentation].Icon(Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
        }

        /// <summary>
        /// Same scheme as the operand representation overload, for the FLG tag comment location.
        /// </summary>
        public Icon GetIconFor(TagCommentsLocationValues tagCommentsLocation)
        {
            if (m_FlgShowTagCommentsIcons == null)
            {
                m_FlgShowTagCommentsIcons = new ImageResource[2];
                m_FlgShowTagCommentsIcons[0] = new ImageResource(typeof(Ilang), "ICO_IECPL_BlockEdTbFLGCommentsBelowNet");
                m_FlgShowTagCommentsIcons[1] = new ImageResource(typeof(Ilang), "ICO_IECPL_BlockEdTbFLGCommentsAtAddress");
            }

            return m_FlgShowTagCommentsIcons[(int)tagCommentsLocation].Icon(Automation.UI.Dpi.DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
        }

        /// <summary>
        /// Create the interal store of all DisplaySettings (from the ISettingsService), based on constant values/list.
        /// <remarks>
        /// Initialize can be called only once per instance of DisplaySettings. Otherwise it throws InvalidOperationException!
        /// </remarks>
        /// </summary>
        /// <param name="settingsService">ISettingsService container (must not be null)</param>
        public void Initialize(ISettingsService settingsService)
        {
            // A cache created by an earlier indexer write also counts as initialized, so writing
            // through the indexer before Initialize makes this throw.
            if (m_Settings != null)
            {
                throw new InvalidOperationException("DisplaySettings.Initialize must only be called once.");
            }

            if (settingsService == null)
            {
                throw new ArgumentNullException("settingsService");
            }
            // Must be assigned before the first RegisterChangeEvent call, which subscribes through
            // this field.
            m_SettingsService = settingsService;

            m_Settings = new PEDictionary<string, object>();

            // FS Settings
            bool setting = m_SettingsService.GetValue<bool>(c_SettingAutomaticOperandBrowser);
            m_Settings.Add("AutomaticOperandBrowser", setting);
            RegisterChangeEvent(c_SettingAutomaticOperandBrowser);

            // Only some ids get a change handler. ShowAdditionalSymbolInfo,
            // ShowAditionalOperandInfo, ShowSymbolNames, PrintComments and the operand
            // representation and tag comment ids are read once here, and their cached values
            // change only through the indexer.
            setting = m_SettingsService.GetValue<bool>(c_SettingShowAdditionalSymbolInfo);
            m_Settings.Add("ShowAdditionalSymbolInfo", setting);

            setting = m_SettingsService.GetValue<bool>(c_SettingShowAditionalOperandInfo);
            m_Settings.Add("ShowAditionalOperandInfo", setting);

            setting = m_SettingsService.GetValue<bool>(c_SettingShowFreeformComments);
            m_Settings.Add("ShowFreeformComments", setting);
            RegisterChangeEvent(c_SettingShowFreeformComments);

            setting = m_SettingsService.GetValue<bool>(c_SettingShowComments);
            m_Settings.Add("ShowComments", setting);
            RegisterChangeEvent(c_SettingShowComments);

            setting = m_SettingsService.GetValue<bool>(c_SettingShowSymbolNames);
            m_Settings.Add("ShowSymbolNames", setting);

            setting = m_SettingsService.GetValue<bool>(c_SettingPrintComments);
            m_Settings.Add("PrintComments", setting);

            int intSetting = m_SettingsService.GetValue<int>(c_SettingMnemnonic);
            // Cached as the Mnemonic enum, not the int; the indexer setter converts back to int
            // when writing the service, and the change handler converts again on notification.
            m_Settings.Add("Mnemonic", (Mnemonic)intSetting);
            RegisterChangeEvent(c_SettingMnemnonic);

            // BaF Setting
            m_Settings.Add(ReadOnly, false);
            // ReadOnly and these two keys have no service id and start from fixed values.
            m_Settings.Add("AllowParameterHiding", true);

            intSetting = m_SettingsService.GetValue<int>(c_SettingOperandRepresentation);
            m_Settings.Add("OperandRepresentation", (OperandRepresentationValues)intSetting);
            // Starts false and changes only through the indexer's default branch.
            m_Settings.Add("IsLocalSettingChanged", false);
            intSetting = m_SettingsService.GetValue<int>(c_SettingOperandRepresentationForBrivobex);
            m_Settings.Add("BrivobexOperandRepresentation", (OperandRepresentationValues)intSetting);

            intSetting = m_SettingsService.GetValue<int>(c_SettingShowTagComments);
            m_Settings.Add("ShowTagComments", (ShowTagCommentsValues)intSetting);
            intSetting = m_SettingsService.GetValue<int>(c_SettingShowTagCommentsForBrivobex);
            m_Settings.Add("BrivobexShowTagComments", (ShowTagCommentsValues)intSetting);

            intSetting = m_SettingsService.GetValue<int>(c_SettingFLGShowTagComments);
            m_Settings.Add("FLGShowTagComments", (TagCommentsLocationValues)intSetting);

            setting = m_SettingsService.GetValue<bool>(c_SetNetworkTitleAutomatically);
            m_Settings.Add("SetNetworkTitleAutomatically", setting);
            RegisterChangeEvent(c_SetNetworkTitleAutomatically);

            // Ids with fewer than four segments are skipped. Outside DisplaySettings the key drops
            // the first three segments and a handler is registered. For example
            // "Simatic/Lang/Frame/FLG/ShowTagComments", if listed, is cached raw as
            // "FLG.ShowTagComments" beside the enum already stored under "FLGShowTagComments".
            ICollection<ISettingInfo> availableSettings = m_SettingsService.GetAvailableSettings("Simatic/Lang/Frame");
            if (availableSettings != null)
            {
                foreach (ISettingInfo si in availableSettings)
                {
                    string[] splittedId = si.Id.Split('/');
                    if (splittedId.Length >= 4)
                    {
                        // Under DisplaySettings only the STL and BRIVOBEX subtrees are cached here,
                        // keyed without "DisplaySettings", and no change handler is registered for
                        // them. For example
                        // "Simatic/Lang/Frame/DisplaySettings/STL/ViewDebugWidth" becomes
                        // "STL.ViewDebugWidth".
                        if (splittedId[3] == "DisplaySettings")
                        {
                            if (splittedId.Length >= 5 && (splittedId[4] == "STL" || splittedId[4] == "BRIVOBEX"))
                            {
                                var key = string.Join(".", splittedId.Skip(4).ToArray());
                                var value = m_SettingsService.GetValue<object>(si.Id);
                                m_Settings.Add(key, value);
                            }
                        }
                        else
                        {
                            var key = string.Join(".", splittedId.Skip(3).ToArray());
                            var value = m_SettingsService.GetValue<object>(si.Id);
                            m_Settings.Add(key, value);
                            // When such a setting changes later, the handler's default branch
                            // applies the same key mapping.
                            RegisterChangeEvent(si.Id);
                        }
                    }
                }
            }
            var autoCompletionWindowSettings = new AutoCompletionWindowSettings();
            m_Settings.Add("AutoCompletionDialog", autoCompletionWindowSettings);
            if(s_AutoCompletionWindowSettings is null)
            {
                s_AutoCompletionWindowSettings = autoCompletionWindowSettings;
            }
        }

        public event SettingChanged SettingChanged;

        /// <summary>
        /// Returns the setting matching the specified name. If the setting is not stored within m_Settings, the method tries to use the parent.
        /// <para>
        /// If there is no value and/or no parent for the requested setting, then the 'defaultValue' is returned.
        /// </para> 
        /// </summary>
        /// <param name="name">name of the setting</param>
        /// <param name="defaultValue">value (Must be the same type as returned within the 'setting'), if there is no other value available.</param>
        /// <returns>The setting value for the requested name, otherwise defaultValue (if no parent is available or setting was not found!)</returns>
        public T GetSetting<T>(string name, T defaultValue = default(T))
        {
            // The shared static instance takes precedence over this instance's own entry and over
            // Parent; if it is not a T, the lookup continues as for any other key.
            if (name == "AutoCompletionDialog" && s_AutoCompletionWindowSettings is T resultAutoCompletionWindowSettings)
            {
                return resultAutoCompletionWindowSettings;
            }

            object setting;
            if (m_Settings != null && m_Settings.TryGetValue(name, out setting))
            {
                // A key that exists with a value of another type yields defaultValue without
                // asking Parent; for example, a stored bool true read with GetSetting<int> returns
                // 0.
                if (setting is T)
                {
                    return (T)setting;
                }
                return defaultValue;
            }
            // Parent may have its own Parent, so the lookup walks the whole chain until a key is
            // found.
            if (m_Parent != null)
            {
                return m_Parent.GetSetting<T>(name, defaultValue);
            }
           
            return defaultValue;
        }

        /// <summary>
        /// Setting Parent moves the relay subscription from the old parent to the new one, so
        /// assigning the same parent twice still leaves a single subscription.
        /// </summary>
        public IDisplaySettings Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                if (m_Parent != null)
                {
                    m_Parent.SettingChanged -= new SettingChanged(Parent_SettingChanged);
                }
                m_Parent = value;
                if (m_Parent != null)
                {
                    m_Parent.SettingChanged += new SettingChanged(Parent_SettingChanged);
                }
            }
        }
        #endregion

        #region interface IDisplaySettings

        /// <summary>
        /// Provides access to the internally stored settings as a dictionary-like accessor by name.
        /// </summary>
        /// <param name="name">Name of the setting</param>
        /// <returns>Value of the setting with the requested name.</returns>
        public object this[string name]
        {
            // Same chain as GetSetting but with no type check and no static auto-completion
            // shortcut; returns null when no instance in the chain has the key.
            get
            {
                object setting;
                if (m_Settings != null && m_Settings.TryGetValue(name, out setting))
                {
                    return setting;
                }
                if (m_Parent != null)
                {
                    return m_Parent[name];
                }
                return null;
            }
            set
            {
                // Creating the cache here lets writes work on an uninitialized instance, which
                // also makes a later Initialize throw.
                if (m_Settings == null)
                {
                    m_Settings = new PEDictionary<string, object>();
                }

                // This compares object references: a freshly boxed int or bool is never the same
                // reference as the stored one, so for value types the switch runs even when the
                // value is equal.
                if (this[name] != value)
                {                    
                    switch (name)
                    {
                        // Leaves m_Settings untouched. The root instance writes the service, whose
                        // notification reaches SettingsService_SettingChanged, registered for this
                        // id in Initialize; that handler updates the cache and raises the event.
                        // The value must unbox to int.
                        case "Mnemonic":
                            if (m_Parent != null)
                            {
                                m_Parent[name] = value;
                            }
                            else 
                            {
                                if (m_SettingsService != null)
                                {
                                    m_SettingsService.SetValue<int>(c_SettingMnemnonic, (int)value);
                                }
                            }
                            break;
                        // These int layout keys are the DisplaySettings STL and BRIVOBEX entries
                        // that Initialize caches without a handler. The root therefore persists
                        // and notifies through SetSettingsServiceValue. With neither parent nor
                        // service, the write is dropped.
                        case "STL.ViewSymInfoWidth":
                        case "STL.ViewTagInfoWidth":
                        case "BRIVOBEX.IECPLOverlayLeft":
                        case "STL.ViewDebugWidth":
                        case "STL.ViewDebugRLOWidth":
                        case "STL.ViewDebugValueWidth":
                        case "STL.ViewChildLocationOffline":
                        case "STL.ViewChildLocationOnline":
                        case "BRIVOBEX.NetworkOverlayLeft":
                        case "BRIVOBEX.IECPLOverlayColumnNameWidth":
                        case "BRIVOBEX.IECPLOverlayColumnAbsValueWidth":
                        case "BRIVOBEX.IECPLOverlayColumnDebugValueWidth":
                        case "BRIVOBEX.IECPLOverlayColumnCommentWidth":
                            if (m_Parent != null)
                            {
                                m_Parent[name] = value;
                            }
                            else
                            {
                                if (m_SettingsService != null)
                                {
                                    SetSettingsServiceValue<int>(name, (int)value);
                                }
                            }
                            break;
                        // Same route for the one double-valued key. Value must be a boxed double;
                        // a boxed int throws InvalidCastException on the cast.
                        case "STL.ViewDebugInOutRatio":
                            if (m_Parent != null)
                            {
                                m_Parent[name] = value;
                            }
                            else
                            {
                                if (m_SettingsService != null)
                                {
                                    SetSettingsServiceValue<double>(name, (double)value);
                                }
                            }                            
                            break;
                        // Cached and announced but never written to the service, and not forwarded
                        // to Parent. A child therefore keeps its own value, which hides the
                        // parent's from then on. An instance without a service ignores the write.
                        case "OperandRepresentation":
                            if (m_SettingsService != null)
                            {
                                m_Settings[name] = value;
                                OnSettingChanged(name, value);
                            }                            
                            break;
                        // Every other key, including ReadOnly, is stored only in this instance,
                        // shadows any parent value, and is not persisted.
                        default:
                            m_Settings[name] = value;
                            OnSettingChanged(name, value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Notify that a setting was changed by any process.
        ///<para>This function call the 'SettingChanged' event.</para>
        /// </summary>
        /// <param name="name">Name of the changed setting</param>
        /// <param name="newValue">New value    </param>
        public virtual void OnSettingChanged(string name, object newValue)
        {
            // The local copy keeps a handler that is removed on another thread between the null
            // check and the call from causing a NullReferenceException.
            var settingChanged = SettingChanged;
            if (settingChanged != null)
            {
                settingChanged(this, new DisplaySettingChangedEventArgs(name, newValue));
            }
        }
        #endregion

        #region privMethods
        /// <summary>
        /// Used only for the layout keys whose service ids lie under DisplaySettings.
        /// </summary>
        private void SetSettingsServiceValue<T>(string id, T value)
        {
            if (m_SettingsService != null)
            {
                // Reverses the key mapping from Initialize. For example "STL.ViewSymInfoWidth"
                // becomes "Simatic/Lang/Frame/DisplaySettings/STL/ViewSymInfoWidth". The cache and
                // event are updated here because no service handler is registered for
                // DisplaySettings/STL|BRIVOBEX ids.
                string settingID = "Simatic/Lang/Frame/DisplaySettings/" + id.Replace('.', '/'); ;
                m_SettingsService.SetValue<T>(settingID, value);
                m_Settings[id] = value;
                OnSettingChanged(id, value);
            }
        }
        #endregion

        #region eventFunctions
        /// <summary>
        /// Relays a change made in any ancestor to this instance's subscribers, with new event args
        /// and this instance as sender.
        /// </summary>
        private void Parent_SettingChanged(object sender, DisplaySettingChangedEventArgs argument)
        {
            OnSettingChanged(argument.Name, argument.Value);
        }
        /// <summary>
        /// Runs for ids registered in Initialize. Each named case reads the new value from the
        /// event state, converts it as Initialize does, updates the cache and raises
        /// SettingChanged.
        /// </summary>
        private void SettingsService_SettingChanged(object sender, SettingChangedEventArgs args)
        {
            string settingID = args.SettingInfo.Id;

            switch (settingID)
            {
                case c_SettingMnemnonic:
                    Mnemonic mnemonic = (Mnemonic)args.NewState.GetValue<int>();
                    m_Settings["Mnemonic"] = mnemonic;
                    OnSettingChanged("Mnemonic", mnemonic);
                    break;
                case c_SettingAutomaticOperandBrowser:
                    bool setting = args.NewState.GetValue<bool>();
                    m_Settings["AutomaticOperandBrowser"] = setting;
                    OnSettingChanged("AutomaticOperandBrowser", setting);
                    break;
                case c_SettingOperandRepresentation:
                    int intSetting = args.NewState.GetValue<int>();
                    m_Settings["OperandRepresentation"] = (OperandRepresentationValues)intSetting;
                    OnSettingChanged("OperandRepresentation", (OperandRepresentationValues)intSetting);
                    break;
                case  c_SettingShowComments:
                    bool settingShowComments = args.NewState.GetValue<bool>();
                    m_Settings["ShowComments"] = settingShowComments;
                    OnSettingChanged("ShowComments", settingShowComments);
                    break;
                case c_SettingShowFreeformComments:
                    bool settingShowFreeformComments = args.NewState.GetValue<bool>();
                    m_Settings["ShowFreeformComments"] = settingShowFreeformComments;
                    OnSettingChanged("ShowFreeformComments", settingShowFreeformComments);
                    break;
                case c_SetNetworkTitleAutomatically:
                    bool setNetworkTitleAutomatically = args.NewState.GetValue<bool>();
                    m_Settings["SetNetworkTitleAutomatically"] = setNetworkTitleAutomatically;
                    OnSettingChanged("SetNetworkTitleAutomatically", setNetworkTitleAutomatically);
                    break;
                default:
                    // Mirrors Initialize's mapping for ids outside DisplaySettings.
                    // "Simatic/Lang/Frame/FLG/ShowTagComments" splits into five parts, and the
                    // last two are copied and joined as "FLG.ShowTagComments". The value is read
                    // back from the service rather than from the event arguments.
                    if (args.SettingInfo.Id.StartsWith("Simatic/Lang/Frame/"))
                    {
                        string[] splittedId = args.SettingInfo.Id.Split('/');
                        if (splittedId.Length >= 4 && splittedId[3] != "DisplaySettings")
                        { 
                            string[] idOfsetting = new string[splittedId.Length - 3];
                            for(int i=0; i < idOfsetting.Length; i++)                                
                            { 
                                idOfsetting[i] = splittedId[i+3];
                            }
                            string key = String.Join(".", idOfsetting);
                            var value = m_SettingsService.GetValue<object>(args.SettingInfo.Id);
                            m_Settings[key] = value;
                            OnSettingChanged(key, value);
                        }
                    }
                    break;
            }
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// A second call does no harm: the key list is already empty and the icon arrays null, and
        /// removing a handler that is not subscribed leaves the parent event unchanged.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) // discard managed resources
            {
                if (m_OperandRepresentationIcons != null)
                {
                    m_OperandRepresentationIcons = null;
                }

                if (m_FlgShowTagCommentsIcons != null)
                {
                    m_FlgShowTagCommentsIcons = null;
                }

                // m_Parent itself is kept, so reads still fall through to it after Dispose, but
                // its changes are no longer relayed.
                if (m_Parent != null)
                {
                    m_Parent.SettingChanged -= new SettingChanged(Parent_SettingChanged);
                }

                if (m_SettingsService != null)
                {
                    // Removes the handler for each id recorded by RegisterChangeEvent. The cache
                    // and the shared static auto-completion instance are left as they are.
                    foreach (string key in m_RegisteredSettingsKeys)
                    {
                        m_SettingsService.RemoveSettingChangedEventHandler(key, SettingsService_SettingChanged);
                    }
                    m_RegisteredSettingsKeys.Clear();
                }
            }
        }
        #endregion
        /// <summary>
        /// Records the id before subscribing so Dispose can undo each subscription;
        /// m_SettingsService must already be set.
        /// </summary>
        void RegisterChangeEvent(string key)
        {
            m_RegisteredSettingsKeys.AddLast(key);
            m_SettingsService.AddSettingChangedEventHandler(key, SettingsService_SettingChanged);
        }
    }
}
