/*
 * Keeps a program-information core object's task card settings as XML documents that are loaded
 * lazily from the object's source-data attribute set and held in memory. Setters record which
 * values changed in a bit mask, and Flush later writes those values back to storage. Any change to
 * the last-modification time, and every UpdateInformationStorage call, replaces the version-check
 * cache with an empty one. When the core object is deleted, the instance tells its factory,
 * unsubscribes from the PLC-exchange event and detaches itself. It also exposes a single extended
 * property through the property-container interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using System.Xml;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.PLInterface;
using KeyVersionCheckResultHt = Siemens.Automation.Basics.Collections.Generic.PELeastRecentlyUsedCache<string, Siemens.Welrator.PlcLanguages.BlockLogic.LVSDefines.VersionCheckResult>;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.ProgramInfoBL
{
    /// <summary>
    /// PLCLibraryManager's implementing IBusinessLogicObject's class.
    /// </summary>
    internal class ProgramInformationDataBL : IBusinessLogicObject, IProgramInformationDataBL, IFlushHook, ICoreHook, IBusinessLogicNotification, IServiceProvider, IPropertyContainerExtender
    {
        /// <summary>
        /// Set to null in OnModelChanged once the core object is deleted.
        /// </summary>
        private ICoreObject m_CoreObject;
        /// <summary>
        /// Resolved once at construction so the factory can still be given the controller target
        /// after CoreObject has been cleared.
        /// </summary>
        private readonly ICoreObject m_ControllerTarget;
        /// <summary>
        /// Identifies this registration with the core object; SetFlushFlag and SetBusinessLogic
        /// both pass it back.
        /// </summary>
        private readonly int m_ServiceCookie;
        private ProgramInformationDataFactory m_ProgramInformationDataFactory;
        private IMDDServiceFactoryInternal m_ImddServiceFactory;

        private IProgramInformationSourceData programInformationSourceData;
        private IProgramInformationSourceData ProgramInformationSourceData
        {
            get
            {
                // The cast yields null if the core object has no such attribute set, and a null
                // result is fetched again on the next access because ?? re-evaluates.
                return programInformationSourceData ?? (programInformationSourceData = CoreObject.GetAttributeSet(typeof(IProgramInformationSourceData)) as IProgramInformationSourceData);
            }
        }

        // Special caching: Necessary for VersionChecking at when assigning Libraries 
        private KeyVersionCheckResultHt m_KeyVersionCheckResultHt = new KeyVersionCheckResultHt(500);

        #region IProgramInformationDataBL Members

        /// <summary>
        /// Reads from storage only while the cached document is null, and only when the stored blob
        /// is non-empty; an empty blob leaves null, so storage is checked again on each read.
        /// </summary>
        public XmlDocument ElementTaskCardSettingsCurrent
        {
            get
            {
                if (m_ElementTaskCardSettingsCurrent == null)
                {
                    var reader = ProgramInformationSourceData.ElementTaskCardSettingsCurrent;
                    if (reader != null && reader.Length > 0)
                    {
                        m_ElementTaskCardSettingsCurrent = reader.LoadAsXmlDocument();
                    }
                }
                return m_ElementTaskCardSettingsCurrent;
            }
            set
            {
                m_ElementTaskCardSettingsCurrent = value;
                // Going through the property setter also clears the version-check cache and sets a
                // second flush bit, so a single settings assignment marks two values for saving.
                LastTaskCardSettingsModification = DateTimeExtensions.EnhancedUtcNow;
                SetFlushFlag(ProgramInformationDataFlushActions.SaveElementTaskCardSettingsCurrent);
            }
        }

        public XmlDocument LibraryTaskCardSettings
        {
            get
            {
                if (m_LibraryTaskCardSettings == null)
                {
                    var reader = ProgramInformationSourceData.LibraryTaskCardSettings;
                    if (reader != null && reader.Length > 0)
                    {
                        m_LibraryTaskCardSettings = reader.LoadAsXmlDocument();
                    }
                }
                return m_LibraryTaskCardSettings;
            }
            set
            {
                m_LibraryTaskCardSettings = value;
                LastTaskCardSettingsModification = DateTimeExtensions.EnhancedUtcNow;
                SetFlushFlag(ProgramInformationDataFlushActions.SaveLibraryTaskCardSettings);
            }
        }

        public XmlDocument LibraryTaskCardSettingsCurrent
        {
            get
            {
                if (m_LibraryTaskCardSettingsCurrent == null)
                {
                    var reader = ProgramInformationSourceData.LibraryTaskCardSettingsCurrent;
                    if (reader != null && reader.Length > 0)
                    {
                        m_LibraryTaskCardSettingsCurrent = reader.LoadAsXmlDocument();
                    }
                }
                return m_LibraryTaskCardSettingsCurrent;
            }
            set
            {
                m_LibraryTaskCardSettingsCurrent = value;
                LastTaskCardSettingsModification = DateTimeExtensions.EnhancedUtcNow;
                SetFlushFlag(ProgramInformationDataFlushActions.SaveLibraryTaskCardSettingsCurrent);
            }
        }

        /// <summary>
        /// A zero tick count is the "not loaded" marker, and OnModelChanged resets the field to it
        /// so the next read picks up the stored value.
        /// </summary>
        public DateTime LastTaskCardSettingsModification
        {
            get
            {
                if (m_LastTaskCardSettingsModification.Ticks == 0)
                {
                    if (ProgramInformationSourceData != null)
                    {
                        m_LastTaskCardSettingsModification = ProgramInformationSourceData.LastTaskCardSettingsModification;
                    }
                    else
                    {
                        // Without source data, the current time is cached; because it is non-zero,
                        // later reads keep that value.
                        m_LastTaskCardSettingsModification = DateTimeExtensions.EnhancedUtcNow;
                    }
                }
                return m_LastTaskCardSettingsModification;
            }
            set
            {
                m_LastTaskCardSettingsModification = value; // for fast local access
                // Assigns a fresh 500-entry cache instead of clearing the old one, so
                // VersionCheckCache callers that still hold the old instance do not see this
                // reset.
                m_KeyVersionCheckResultHt = new KeyVersionCheckResultHt(500); // clean up version check cache if libraries has changed! 
                SetFlushFlag(ProgramInformationDataFlushActions.SaveLastTaskCardSettingsModification);
            }
        }

        // special solution for PartnameToLegacyFuntion - as required also in LAD
        private PEDictionary<string, string> m_Partname2LF;

        /// <summary>
        /// The map is created on first use, and the first mapping added for a partname wins; later
        /// adds for the same partname are ignored.
        /// </summary>
        public void AddLegacyFunction(string partname, string legacyfunction)
        {
            if (m_Partname2LF == null)
            {
                m_Partname2LF = new PEDictionary<string, string>();
            }
            if (!m_Partname2LF.ContainsKey(partname))
            {
                m_Partname2LF.Add(partname, legacyfunction);
            }
        }

        /// <summary>
        /// Returns null both when nothing has been registered yet and when the partname is unknown.
        /// </summary>
        public string GetLegacyFunctionFromPartname(string partname)
        {
            if (m_Partname2LF == null)
            {
                return null;
            }
            string legacyFunction;
            if (m_Partname2LF.TryGetValue(partname, out legacyFunction))
            {
                return legacyFunction;
            }
            return null;
        }

        /// <summary>
        /// Passes straight through to storage, with no caching and no flush flag, unlike the other
        /// settings properties.
        /// </summary>
        public CoreXmlBlob ElementTaskCardSettings
        {
            get
            {
                return ProgramInformationSourceData.ElementTaskCardSettings;
            }
            set
            {
                ProgramInformationSourceData.ElementTaskCardSettings = value;
            }
        }

        public KeyVersionCheckResultHt VersionCheckCache
        {
            get
            {
                return m_KeyVersionCheckResultHt;
            }
        }

        #endregion

        #region IBusinessLogicObject Members

        /// <summary>
        /// Throws BlockLogicException if the MDD service factory cannot be loaded. Otherwise it
        /// subscribes to PLC-exchange events so that the factory's availability entry for the
        /// exchanged controller is dropped.
        /// </summary>
        public ProgramInformationDataBL(ICoreObject coreObject, int serviceCockie,
            ProgramInformationDataFactory programInformationDataFactory, IWorkingContext workingContext)
        {
            m_CoreObject = coreObject;
            m_ServiceCookie = serviceCockie;
            m_ProgramInformationDataFactory = programInformationDataFactory;
            m_ControllerTarget = m_CoreObject.GetTarget();
            m_ImddServiceFactory = workingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory") as IMDDServiceFactoryInternal;
            if (m_ImddServiceFactory == null)
            {
                throw new BlockLogicException("Error loading IMDDServiceFactoryInternal!");
            }
            m_ImddServiceFactory.PLCExchangedEvent += PLCExchangedEvent;
        }

        /// <summary>
        /// Drops cached documents so the next read reloads from storage; documents still
        /// flagged for flush are kept until they are saved.
        /// </summary>
        public void UpdateInformationStorage()
        {
            // An unflushed edit is kept in memory, because discarding it would lose the change
            // before Flush writes it.
            if ((m_FlushAction & ProgramInformationDataFlushActions.SaveElementTaskCardSettingsCurrent) == 0) m_ElementTaskCardSettingsCurrent = null;
            if ((m_FlushAction & ProgramInformationDataFlushActions.SaveLibraryTaskCardSettings) == 0) m_LibraryTaskCardSettings = null;
            if ((m_FlushAction & ProgramInformationDataFlushActions.SaveLibraryTaskCardSettingsCurrent) == 0) m_LibraryTaskCardSettingsCurrent = null;
            // The version-check cache is replaced on every call, whatever the flush state.
            m_KeyVersionCheckResultHt = new KeyVersionCheckResultHt(500);
        }

        void IBusinessLogicNotification.OnModelChanged(NotificationType notificationType,
            ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (modelChanges == null)
            {
                throw new ArgumentNullException("modelChanges");
            }
            // Deletion is handled first and returns early, so no attribute handling runs on a
            // torn-down instance.
            if ((modelChangeTypes & ModelChangeTypes.ObjectChanged) != 0)
            {
                IObjectChanges objectsChanges = modelChanges.GetObjectChanges(CoreObject.Id);
                if (objectsChanges.IsDeleted)
                {
                    // The factory is notified while m_ControllerTarget is still available.
                    // Unsubscribing comes before the factory fields are nulled, because the
                    // handler would otherwise dereference a null factory.
                    m_ProgramInformationDataFactory.PLCDeletedNotification(m_ControllerTarget);
                    m_ImddServiceFactory.PLCExchangedEvent -= PLCExchangedEvent;
                    m_ProgramInformationDataFactory = null;
                    m_ImddServiceFactory = null;
                    ((IBusinessLogicConnector)CoreObject).SetBusinessLogic(m_ServiceCookie, null);
                    CoreObject = null;
                    return;
                }
            }

            // An exact match is required, so a notification that combines AttributeChanged with
            // other change types is not handled here.
            if (notificationType == NotificationType.AttributeChanged && modelChangeTypes == ModelChangeTypes.AttributeChanged)
            {
                IObjectChanges modelChangedArgs = modelChanges.GetObjectChanges(CoreObject.Id);
                if (modelChangedArgs.IsAttributesChanged)
                {
                    IAttributeChange[] attributeChanges = modelChangedArgs.GetChangedAttributes().ToArray();
                    foreach (var attributeChange in attributeChanges)
                    {
                        if (attributeChange.AttributeName == "LastTaskCardSettingsModification")
                        {
                            // Writes the field directly rather than through the setter, so the
                            // version-check cache and the flush flags are left as they are.
                            m_LastTaskCardSettingsModification = new DateTime();
                            break;
                        }    
                    }
                }
            }
        }

        public ICoreObject CoreObject
        {
            get { return m_CoreObject; }
            set { m_CoreObject = value; }
        }

        #endregion

        #region IBusinessLogicFlush Members

        /// <summary>
        /// Acts only for its own core object and only when some bit is set. For example, a mask of
        /// 0x000A (0x0002 | 0x0008) writes the element-current settings and the timestamp. The mask
        /// is then cleared and ST_NoEffect is returned in every case.
        /// </summary>
        public FlushAction Flush(ICoreObject target, bool flushAll)
        {
            if (target != m_CoreObject)
            {
                return FlushAction.ST_NoEffect;
            }
            if (m_FlushAction == 0)
            {
                return FlushAction.ST_NoEffect;
            }

            if ((m_FlushAction & ProgramInformationDataFlushActions.SaveLibraryTaskCardSettingsCurrent) == ProgramInformationDataFlushActions.SaveLibraryTaskCardSettingsCurrent)
            {
                // Each flagged document is serialised into a new blob and then assigned, which
                // replaces the stored attribute as a whole.
                CoreXmlBlob corexml = new CoreXmlBlob();
                corexml.SaveFromXmlDocument(m_LibraryTaskCardSettingsCurrent);
                ProgramInformationSourceData.LibraryTaskCardSettingsCurrent = corexml;
            }
            if ((m_FlushAction & ProgramInformationDataFlushActions.SaveElementTaskCardSettingsCurrent) == ProgramInformationDataFlushActions.SaveElementTaskCardSettingsCurrent)
            {
                CoreXmlBlob corexml = new CoreXmlBlob();
                corexml.SaveFromXmlDocument(m_ElementTaskCardSettingsCurrent);
                ProgramInformationSourceData.ElementTaskCardSettingsCurrent = corexml;
            }
            if ((m_FlushAction & ProgramInformationDataFlushActions.SaveLibraryTaskCardSettings) == ProgramInformationDataFlushActions.SaveLibraryTaskCardSettings)
            {
                CoreXmlBlob corexml = new CoreXmlBlob();
                corexml.SaveFromXmlDocument(m_LibraryTaskCardSettings);
                ProgramInformationSourceData.LibraryTaskCardSettings = corexml;
            }
            if ((m_FlushAction & ProgramInformationDataFlushActions.SaveLastTaskCardSettingsModification) == ProgramInformationDataFlushActions.SaveLastTaskCardSettingsModification)
            {
                ProgramInformationSourceData.LastTaskCardSettingsModification = m_LastTaskCardSettingsModification;
            }

            m_FlushAction = 0;

            return FlushAction.ST_NoEffect;
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Only the notification interface is served here, and every other service type yields
        /// null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IBusinessLogicNotification))
            {
                return this;
            }
            return null;
        }

        private ProgramInformationDataFlushActions m_FlushAction;

        /// <summary>
        /// Each value is a distinct bit, so several pending saves can be combined in m_FlushAction.
        /// </summary>
        [Flags]
        private enum ProgramInformationDataFlushActions
        {
            SaveLibraryTaskCardSettings             = 0x0001,
            SaveElementTaskCardSettingsCurrent      = 0x0002,
            SaveLibraryTaskCardSettingsCurrent      = 0x0004,
            SaveLastTaskCardSettingsModification    = 0x0008,
        }

        #endregion

        #region IPropertyContainerExtender interface

        /// <summary>
        /// Holds the only advertised property name, built as the access prefix plus
        /// ".MaxLoadMemory".
        /// </summary>
        private readonly static string[] s_PropertyNames =
            {
                s_AccessPrefix + ".MaxLoadMemory"
            };

        /// <summary>
        /// Prefix of all properties, where external values will be hold. This external values will be connected with some internal core attribute.
        /// </summary>
        private const string s_AccessPrefix = "PlcLanguages.BlockLogic.ProgramInformation";

        private readonly PEDictionary<string, IPropertyAdapter> m_ExtendedProperties = new PEDictionary<string, IPropertyAdapter>();

        /// <summary>
        /// Handlers are accepted and dropped, so subscribers of this event are never called.
        /// </summary>
        event EventHandler IPropertyContainerExtender.ObjectChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        IList<string> IPropertyContainerExtender.Properties
        {
            get { return s_PropertyNames; }
        }

        IPropertyAdapter IPropertyContainerExtender.this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                IPropertyAdapter value = null;

                // Splits the name at its last dot. For
                // "PlcLanguages.BlockLogic.ProgramInformation.MaxLoadMemory", the utility part is
                // everything before "MaxLoadMemory". A name without a dot, or with its only dot at
                // index 0, returns null.
                int fullStopIndex = name.LastIndexOf(".");
                if (fullStopIndex > 0)
                {
                    var UtilityName = name.Substring(0, fullStopIndex);
                    ++fullStopIndex;
                    var PropertyName = name.Substring(fullStopIndex, name.Length - fullStopIndex);

                    // A trailing dot leaves an empty property name, which raises an exception
                    // instead of returning null.
                    if (string.IsNullOrEmpty(PropertyName))
                    {
                        throw new BlockLogicException("Property container: attribute name isn't supposed to be null or empty!");
                    }

                    // EndsWith also accepts shorter suffixes of the prefix, so
                    // "ProgramInformation.MaxLoadMemory" resolves to the same adapter.
                    if (s_AccessPrefix.EndsWith(UtilityName))
                    {
                        value = GetOrCreatePropertyAdapter(PropertyName);
                    }
                }

                return value;
            }
        }

        /// <summary>
        /// Adapters are cached by attribute name. Only "MaxLoadMemory" creates one, typed as long;
        /// any other name returns null and is not cached.
        /// </summary>
        IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
        {
            IPropertyAdapter pa;
            if (m_ExtendedProperties.TryGetValue(attribute, out pa))
            {
                return pa;
            }
            
            if(attribute == "MaxLoadMemory")
            {
                pa = new PropertyAdapterProgramInformation(CoreObject, attribute, typeof(long), s_AccessPrefix);
            }

            if (pa != null)
            {
                m_ExtendedProperties.Add(attribute, pa);
            }
            return pa;
        }

        #endregion

        #region Support code

        // Set Flush Flag only if certain PC properties have been changed, as unnecessary flush costs time as well as increases system load.
        private void SetFlushFlag(ProgramInformationDataFlushActions action)
        {
            // Only the first change after a flush tells the core object that a flush is needed;
            // later changes just add bits to the mask.
            bool needsFlush = ( m_FlushAction == 0 );
            m_FlushAction |= action;
            if (needsFlush)
            {
                ((IBusinessLogicFlush)m_CoreObject).SetFlushFlag(m_ServiceCookie);
            }
        }

        #region cached data

        private void PLCExchangedEvent(object sender, PLCExchangedEventArgs e)
        {
            // Forwards the exchanged controller so the factory drops its cached availability entry
            // for it.
            m_ProgramInformationDataFactory.PLCExchangedEvent(e.ControllerTarget);
        }

        /// <summary>
        /// A null document means it has not been loaded yet or the stored blob was empty.
        /// </summary>
        private XmlDocument m_ElementTaskCardSettingsCurrent;
        private XmlDocument m_LibraryTaskCardSettings;
        private XmlDocument m_LibraryTaskCardSettingsCurrent;
        private DateTime m_LastTaskCardSettingsModification;
        #endregion
        #endregion
    }
}
