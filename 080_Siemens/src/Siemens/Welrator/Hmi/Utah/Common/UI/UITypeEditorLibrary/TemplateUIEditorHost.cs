/*
 * Binds tagged child controls to the browsable properties of one or more selected objects and
 * keeps them current as those objects change. SetSelection stores the selection, rewires object
 * and language events, and calls FillForm, which keeps controls whose Tag names a property and
 * wires controls tagged "Dynamics_..." to animation views. Change notifications are merged per
 * property name in propertiesUpdateRequired under a lock, and one queued
 * ObjectChangedEventCollector call applies them on the UI thread as a rebuild, a repaint or
 * per-property refreshes. Queuing waits while no handle exists or a UI freeze is active, and
 * OnHandleCreated and the freeze-end handler flush the backlog.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    #region Using directives

    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
    using Siemens.Welrator.Hmi.Utah.Device;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
    using Siemens.Welrator.Hmi.Utah.Dynamics;
    using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Text;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;
    using System.Collections;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Framework;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System.Collections.Specialized;

    #endregion

    /// <summary>
    /// Summary description for TemplateUIEditorHost.
    /// </summary>
    public class TemplateUIEditorHost : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl, IServiceProvider
    {

        #region needed constants for tracing purpose

        /// <summary>
        /// Debugstring see ObjectNameDebugString.
        /// </summary>
        public const string ObjectNameDebugString = "TemplateUIEditorHost";
        /// <summary>
        /// Debugstring see ObjectNameDebugString.
        /// </summary>
        public const string Error = ObjectNameDebugString + "." + "Error"; //TemplateUIEditorHost.Error
        /// <summary>
        /// Debugstring see ObjectNameDebugString.
        /// </summary>
        public const string Warning = ObjectNameDebugString + "." + "Warning"; //TemplateUIEditorHost.Warning
        /// <summary>
        /// Debugstring see ObjectNameDebugString.
        /// </summary>
        public const string Trace = ObjectNameDebugString + "." + "Trace";//TemplateUIEditorHost.Trace
        /// <summary>
        /// Debugstring see ObjectNameDebugString.
        /// </summary>
        public const string TraceLayoutPerformingControls = ObjectNameDebugString + "." + "Trace" + "." + "LayoutPerformingControls";//TemplateUIEditorHost.Trace.LayoutPerformingControls
        /// <summary>
        /// Debugstring see ObjectNameDebugString.
        /// </summary>
        public const string TraceDynamicsControls = ObjectNameDebugString + "." + "Trace" + "." + "DynamicControls";//TemplateUIEditorHost.Trace.DynamicControls
        /// <summary>
        /// Debugstring see ObjectNameDebugString.
        /// </summary>
        public const string TraceAllObjectProperties = ObjectNameDebugString + "." + "Trace" + "." + "AllObjectProperties";//TemplateUIEditorHost.Trace.AllObjectProperties
        /// <summary>
        /// Debugstring see ObjectNameDebugString.
        /// </summary>
        public const string TraceObjectChangedEvents = ObjectNameDebugString + "." + "Trace" + "." + "ObjectChangedEvents";//TemplateUIEditorHost.Trace.ObjectChangedEvents

        #endregion

        #region private member

        /// <summary>
        /// Sentinel key queued by RefreshDynamicControls. ObjectChangedEventCollector recognises it
        /// in its per-name pass and re-initializes the dynamics controls instead of treating it as
        /// a property name, so it never reaches OnPropertyChanged or RefreshProperty.
        /// </summary>
        private const string DynamicRefreshRequiredID = "#InternalDynamicRefreshRequired#";
        /// <summary>
        /// Key used by DoTriggerObjectChanged when a change arrives with a null or empty property
        /// name; it is always stored with RefreshProperties.All, so such a change forces the
        /// collector into a full rebuild of the form.
        /// </summary>
        private const string EmptyPropertyNameRefreshRequiredID = "#InternalPropertyNameRefreshRequired#";

        /// <summary>
        /// The handler instances are kept so that the exact delegate added to the project language
        /// settings can be removed again, and so that a second connect while one is stored does not
        /// subscribe twice.
        /// </summary>
        private EventHandler languageChangedEventHandler = null;
        private EventHandler languageChangingEventHandler = null;
        /// <summary>
        /// Primary animation view of the dynamic object found by SetUITypeControlForDynamics; it is
        /// overwritten whenever a dynamics control finds a dynamic object, so it holds the view
        /// from the most recent one.
        /// </summary>
        private IAnimationView animationView = null;
        private int animationIndex;
        /// <summary>
        /// Primary selection. When null, SetSelection skips FillForm, and the change handlers
        /// ignore notifications.
        /// </summary>
        protected object selectedObject = null;
        /// <summary>
        /// Full selection handed to every bound control; set by SetSelection to either the caller's
        /// array or a one-element array around the primary object, and to null when the primary
        /// object is null.
        /// </summary>
        private object[] selectedObjects = null;
        /// <summary>
        /// Source of the IEventManager, ISnapInHost and IManagerHost services;
        /// ProjectLanguageSettings dereferences it, so it has to be assigned before object events
        /// are connected.
        /// </summary>
        private IContext snapInContext = null;
        /// <summary>
        /// Resolved lazily from snapInContext on connect and reset to null on disconnect, so a
        /// newly assigned context always gets a fresh lookup.
        /// </summary>
        private IEventManager projectEventManager = null;
        protected Control selectedControl = null;
        /// <summary>
        /// Read by OnPaintBackground to pick the painting path; the BackgroundImageMode setter
        /// stores None whatever value is passed.
        /// </summary>
        private ImageMode backImageMode = ImageMode.None;
        /// <summary>
        /// Cached names of the browsable properties of selectedObject. It stays null when the
        /// object has no browsable property, which leaves the layout list empty, and is rebuilt
        /// only when the cache is null or GetObjectPropertyNames is told to update.
        /// </summary>
        private StringCollection propertyNames = null;
        /// <summary>
        /// Maps a font property name to the names of text properties whose
        /// TextObjectPropertiesAttribute points at it, so that a change of the font re-queues those
        /// text properties.
        /// </summary>
        private Hashtable propertyUpdateMap = null;

        /// <summary>
        /// Every control in the subtree with a non-null Tag, whether or not its tag matches a
        /// property; SetVisibility and RefreshAllPropertyControls walk this list.
        /// </summary>
        private ArrayList taggedControls = null;
        /// <summary>
        /// Tagged controls whose tag equals a browsable property name or "Visible". After
        /// GetControlsToBeDisplayed it holds no control tagged with the "Dynamics_" prefix.
        /// </summary>
        private ArrayList layoutControls = null;
        /// <summary>
        /// Tagged controls whose tag starts with "Dynamics_"; they are bound through
        /// SetUITypeControlForDynamics from the parts of the tag instead of by property name.
        /// </summary>
        private ArrayList dynamicsControls = null;
        /// <summary>
        /// Every PropertyTabControl in the subtree, tagged or not; each one binds through its own
        /// BindPropertyName.
        /// </summary>
        private List<PropertyTabControl> tabControls = null;
        private string textDisplay = null;
        /// <summary>
        /// Pending changes keyed by property name with a RefreshProperties value. The table is also
        /// the lock object for itself and for bObjectChangedEventCollectorPending, since
        /// notifications may come from threads other than the UI thread.
        /// </summary>
        private Hashtable propertiesUpdateRequired = new Hashtable();
        /// <summary>
        /// True while an ObjectChangedEventCollector call is queued with BeginInvoke, which keeps a
        /// burst of notifications down to one queued call. It is set under the lock before queuing
        /// and cleared by the collector.
        /// </summary>
        private bool bObjectChangedEventCollectorPending = false;
        /// <summary>
        /// True between the opened and closed events of a hosted control's drop-down; exposed
        /// through KeepAlive.
        /// </summary>
        private bool keepAlive = false;
        /// <summary>
        /// Opt-in for subclasses: the culture-changed handler reapplies resources only when this is
        /// true.
        /// </summary>
        protected bool handleOnCultureChanged = false;
        
        #endregion

        /// <summary>
        /// Registers for the end of UI freezes so that changes held back during a freeze are
        /// processed once it ends.
        /// </summary>
        public TemplateUIEditorHost()
        {
            InitializeComponent();

            // use this auto test id when generating a new one doesn't work
            SetAutotestId("4029b666-b1db-49e6-8c4a-3d21cce44aa8");

            // The freeze handler may be absent, so the subscription is conditional. Dispose
            // removes the same handler; without that, the event source would keep a delegate to
            // this control after disposal.
            UIFreezeHandler handler = UIFreezeHandler.GetUIFreezeHandler();
            if (null != handler)
            {
                handler.UIFreezeEnd += UIFreezeEnd_Handler;
            }
        }

        /// <summary>
        /// Unhooks in order: the drop-down handlers on hosted controls, then the per-object and
        /// language events, then the project events, so that no event source calls into the
        /// disposed control. All of this runs only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisconnectControlEvents();
                ConnectOrDisconnectObjectEvents(false);
                ConnectOrDisconnectGlobalEvents(false);

                UIFreezeHandler handler = UIFreezeHandler.GetUIFreezeHandler();
                if (null != handler)
                {
                    handler.UIFreezeEnd -= UIFreezeEnd_Handler;
                }
            }
            // The base disposal runs on both paths, after the unhooking above.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "TemplateUIEditorHost";
            this.ResumeLayout(false);
        }

        #region helper methods

        /// <summary>
        /// Get the names of all properties of the selected object
        /// </summary>
        private void GetObjectPropertyNames(bool bUpdateCache)
        {
            // With bUpdateCache false an existing list is reused even if selectedObject has
            // changed since it was built; SetSelection and the collector pass true when the
            // property set may differ.
            if (propertyNames == null || bUpdateCache)
            {
                // The cache is reset before rebuilding, so with a null selectedObject it ends up
                // null while propertyUpdateMap keeps its previous entries.
                propertyNames = null;
                if (selectedObject != null)
                {
                    if (propertyUpdateMap != null)
                    {
                        propertyUpdateMap.Clear();
                    }

                    // Only properties marked browsable are returned, so a control tagged with the
                    // name of a non-browsable property can never become a layout control.
                    PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(selectedObject,
                        new Attribute[]{new BrowsableAttribute(true)});

                    // get all the properties
                    for (int i=0; i< propertyDescriptorCollection.Count; i++)
                    {
                        if (propertyDescriptorCollection[i] != null)
                        {
                            // The collection is created on the first property found, so an object
                            // with no browsable property leaves propertyNames null rather than
                            // empty.
                            if (propertyNames == null)
                            {
                                propertyNames = new StringCollection();
                            }
                            propertyNames.Add(propertyDescriptorCollection[i].Name);
                            // Each browsable descriptor is also checked for a font dependency
                            // while the names are collected, which is why the map was cleared
                            // above.
                            AddToPropertyMap(propertyDescriptorCollection[i]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records font dependencies declared with TextObjectPropertiesAttribute. Example: if
        /// properties "Title" and "Caption" both name "TitleFont" as FontPropertyName, the map ends
        /// up as "TitleFont" -&gt; {"Title", "Caption"}. Descriptors without the attribute or with
        /// an empty font name are ignored.
        /// </summary>
        private void AddToPropertyMap(PropertyDescriptor propertyDescr)
        {
            if (propertyDescr != null && propertyDescr.Attributes != null)
            {
                TextObjectPropertiesAttribute textObjectPropertiesAttribute =
                    propertyDescr.Attributes[typeof(TextObjectPropertiesAttribute)] as TextObjectPropertiesAttribute;

                if (textObjectPropertiesAttribute != null &&
                    textObjectPropertiesAttribute.FontPropertyName != null && 
                    textObjectPropertiesAttribute.FontPropertyName.Length > 0)
                {
                    if (propertyUpdateMap == null)
                    {
                        propertyUpdateMap = new Hashtable();
                    }

                    StringCollection strCol = propertyUpdateMap[textObjectPropertiesAttribute.FontPropertyName] as StringCollection;

                    if (strCol == null)
                    {
                        strCol = new StringCollection();
                        strCol.Add(propertyDescr.Name);
                        propertyUpdateMap.Add(textObjectPropertiesAttribute.FontPropertyName, strCol);
                    }
                    else
                    {
                        // The Contains check keeps each dependent name once per font property,
                        // even if the same descriptor name is seen again.
                        if (!strCol.Contains(propertyDescr.Name))
                        {
                            strCol.Add(propertyDescr.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called from OnObjectChanged after the changed property itself was queued. For a font
        /// property with entries in the map, each dependent text property is queued with its own
        /// RefreshProperties type, so its control is refreshed with the new font; names without an
        /// entry do nothing.
        /// </summary>
        private void TriggerConnectedProperties(string propertyName)
        {
            if (propertyName != null && propertyName.Length > 0)
            {
                if (propertyUpdateMap != null && propertyUpdateMap.Count > 0)
                {
                    StringCollection strCol = propertyUpdateMap[propertyName] as StringCollection;
                    if (strCol != null)
                    {
                        for (int i = 0; i < strCol.Count; i++)
                        {
                            // The refresh type is read per dependent property, so a dependent
                            // marked with RefreshProperties.All turns the whole batch into a full
                            // rebuild.
                            RefreshProperties refType = PropertyRefreshType(strCol[i]);
                            DoTriggerObjectChanged(strCol[i], refType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// collect the controls to be displayed
        /// </summary>
        /// <param name="controls">the controls that require checking</param>
        private void CollectTaggedLayoutControls(Control.ControlCollection controls)
        {
            // Depth-first walk of the whole control tree; the caller must have created
            // taggedControls, layoutControls and tabControls before the call.
            if (controls != null)
            {
                foreach (Control c in controls)
                {
                    //add all tagged controls
                    if (c.Tag != null)
                    {
                        // A tagged control goes into both lists; layoutControls is filtered later
                        // while taggedControls keeps every tagged control.
                        taggedControls.Add(c);
                        layoutControls.Add(c);
                    }
                    PropertyTabControl tabControl = c as PropertyTabControl;
                    if (null != tabControl)
                    {
                        // Tab controls are collected whether or not they carry a Tag.
                        tabControls.Add(tabControl);
                    }
                    // Children are always visited, so tagged controls nested inside tagged
                    // containers or tab controls are found too.
                    this.CollectTaggedLayoutControls(c.Controls);
                }
            }
        }

        /// <summary>
        /// Rebuilds all four control lists from scratch on each call, so controls added or removed
        /// since the last call are picked up. The property names are read from the cache without
        /// forcing an update, so callers that changed the selection's type refresh the cache first.
        /// </summary>
        private void GetControlsToBeDisplayed()
        {
            // get all defined properties of the object
            GetObjectPropertyNames(false);

            // get all the tagged controls and put it into an array
            taggedControls = new ArrayList();
            // New list instances replace the old ones, so DisconnectControlEvents has to run
            // before this when handlers were attached to the old lists.
            layoutControls = new ArrayList();
            dynamicsControls = new ArrayList();
            tabControls = new List<PropertyTabControl>();

            // Collection starts from this control's own children.
            CollectTaggedLayoutControls(this.Controls);

            // take all dynamic ui controls from the layoutcontrols and put them into a seperate list 
            // need for manipulation of dynamic ui types at special locations, different from normal tagged controls
            foreach (Control c in layoutControls)
            {
                // Every control here has a non-null Tag, since the collector only adds tagged
                // controls.
                if (c.Tag.ToString().StartsWith("Dynamics_"))
                {
                    dynamicsControls.Add(c);
                }
            }

            // Removal happens in a second loop because removing from layoutControls while
            // enumerating it would invalidate the enumerator.
            foreach (Control cp in dynamicsControls)
            {
                layoutControls.Remove(cp);
            }

            // determine which control is available in our properties collection
            // it must be in the properties collection
            // The name defined by developer has to be exact same with the name of properties collection
            ArrayList cleanLayout = new ArrayList();
            // A control is kept when its tag equals a browsable property name using exact,
            // case-sensitive string comparison, or when its tag is "Visible". With null
            // propertyNames nothing is kept.
            if (propertyNames != null)
            {
                foreach (String propertyName in propertyNames)
                {
                    foreach (Control c in layoutControls)
                    {
                        string t = c.Tag.ToString();
                        //Visible is defined by Base.mod in the WinLCStudio for layout purposes (autostretch): its mandatory to have it
                        if (t == "Visible" || propertyName == t)
                        {
                            cleanLayout.Add(c);
                        }
                    }
                }
            }
            // Tagged controls that matched nothing remain only in taggedControls, and
            // SetVisibility hides them.
            layoutControls = cleanLayout;
        }

        /// <summary>
        /// Shows tagged controls that are in layoutControls or dynamicsControls and hides every
        /// other tagged control; untagged controls are not touched. GetControlsToBeDisplayed must
        /// have run first.
        /// </summary>
        private void SetVisibility()
        {
            for (int i = 0; i < taggedControls.Count; i++)
            {
                Control myTemp = taggedControls[i] as Control;
                if (myTemp != null)
                {
                    //just hide invisible controls that already are there
                    if (!layoutControls.Contains(myTemp) && !dynamicsControls.Contains(myTemp))
                    {
                        myTemp.Visible = false;
                    }
                    else
                    {
                        myTemp.Visible = true;
                    }
                }
            }
        }

        // fill it with nice stretched controls according to the properties collection
        private void FillForm()
        {
            // The check matters because FillForm is also reached from calls queued with
            // BeginInvoke, which may run after disposal.
            if (!this.IsDisposed)
            {
                // Layout stays suspended for the whole rebuild and is resumed with false, so no
                // layout pass is forced at the end.
                this.SuspendLayout();

                // Must run before GetControlsToBeDisplayed replaces the lists: it removes the
                // drop-down handlers from the controls in the old lists, so a control that is in
                // both the old and the new list ends up with one subscription instead of two.
                DisconnectControlEvents();
                
                // preset the font of the theme
                System.Drawing.Font font = FontMetrics.ApplicationFont;

                // generate the layout of our editor
                GetControlsToBeDisplayed();

                // fill property controls of layoutcontrols 
                foreach (Control c in layoutControls)
                {
                    // checked before via "Tag is string"
                    String tag = c.Tag as string;

                    // get the valid text property controlasttype control
                    UITypeControl uiTemp = c as UITypeControl;
                    // Only UITypeControl instances are bound to data; other tagged layout controls
                    // are shown but receive no data.
                    if(uiTemp != null)
                    {
                        // the control should fill up the layout cell
                        uiTemp.AutoHeight = true;
                        // A failure while binding one control is logged and the loop continues, so
                        // one faulty property does not leave the remaining controls unbound.
                        try
                        {
                            //'tag' should be the name of the respective property
                            uiTemp.InitializeHmiData(selectedObject, selectedObjects, tag, this.SnapInContext);
                            uiTemp.CommitOnLeave = true;
                            uiTemp.Font = font;
                            // The drop-down events feed KeepAlive; they are removed again by
                            // DisconnectControlEvents on the next FillForm or on disposal.
                            uiTemp.DropDownHolderOpened += OnDropDownHolderOpened;
                            uiTemp.DropDownHolderClosed += OnDropDownHolderClosed;
                        }
                        catch (Exception ex)
                        {
                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                    }
                }

                //fill invisible controls that were already added just
                //to be placed into the layout (and now to be just very
                //carefully invisible, no other choice because we possibly
                //want to link things up)
                SetVisibility();
                
                //fill dynamic controls
                foreach (Control c in dynamicsControls)
                {
                    // Dynamics controls are bound from the view, property and caption parts of
                    // their tag rather than from a property name.
                    UITypeControl uiTemp = c as UITypeControl;
                    if (uiTemp != null)
                    {
                        this.SetUITypeControlForDynamics(uiTemp);
                        uiTemp.Font = font;
                        uiTemp.DropDownHolderOpened += OnDropDownHolderOpened;
                        uiTemp.DropDownHolderClosed += OnDropDownHolderClosed;
                    }
                }

                foreach (PropertyTabControl tabControl in tabControls)
                {
                    // Tab controls bind through their own BindPropertyName instead of a Tag.
                    tabControl.InitializeHmiData(selectedObject, selectedObjects, tabControl.BindPropertyName, this.SnapInContext);
                }

                // The focus field is reset after the rebuild so that no control is treated as
                // selected.
                this.ResumeLayout(false);

                //after collecting and setting all the controls some time, focus on no field
                selectedControl = null;
            }
        }

        /// <summary>
        /// Returns true for any control whose tag starts with "Dynamics_", even when no HMI object
        /// or dynamic object is found, so callers can skip their normal refresh for it; it returns
        /// false for other tags and for a null control or tag.
        /// </summary>
        private bool SetUITypeControlForDynamics(UITypeControl dynamicControl)
        {
            bool isDynamicsControl = false;
            if (dynamicControl != null && dynamicControl.Tag != null)
            {
                string tag = dynamicControl.Tag.ToString();
                try
                {
                    if (tag.StartsWith("Dynamics_"))
                    {
                        isDynamicsControl = true;
                        IHmiObject hmiObject = HmiObjectHelper.IHmiObjectFromObject(selectedObject);
                        if (hmiObject != null)
                        {
                            // Tag layout is Dynamics_view_property_caption, where the property
                            // part may contain underscores. Example:
                            // "Dynamics_Appearance_Fore_Color_Label" gives view "Appearance",
                            // property "Fore_Color" and caption "Label". A tag with only two parts
                            // makes dynArray[2] throw an IndexOutOfRangeException, which is caught
                            // and logged below.
                            string[] dynArray = tag.Split('_');
                            string dynamicsViewname = dynArray[1];
                            string propertyName = dynArray[2];
                            // Joins the middle parts back together; with exactly four parts the
                            // loop does not run and the property is dynArray[2].
                            for (int i = 3; i < dynArray.Length - 1; i++)
                            {
                                propertyName = propertyName + "_" + dynArray[i];
                            }
                            string captionControl = dynArray[dynArray.Length - 1];

                            // The dynamics snap-in is looked up through the ISnapInHost service,
                            // indexed by the resolved type.
                            IDynamicSnapIn dynamicsSnapIn =  (SnapInContext.GetService(typeof(ISnapInHost)) as ISnapInHost)[
                                TypeResolver.Resolve(".Dynamics.HmiDynamic", null)] as IDynamicSnapIn;

                            ArrayList dynObjects = null;
                            ArrayList propNames = new ArrayList();
                            propNames.Add(propertyName);
                            // A failure here, including a null snap-in, is logged and leaves
                            // dynObjects null, so the control is still initialized in the else
                            // branch with no animation view.
                            try
                            {
                                dynObjects = dynamicsSnapIn.GetDynamicObjects(selectedObject, selectedObjects, dynamicsViewname, propNames, true);
                            }
                            catch (SystemException sex)
                            {
                                ErrorService.AddMessageToLogFile(this, sex);
                            }

                            // Only the first dynamic object returned is used.
                            if (dynObjects != null && 0 < dynObjects.Count)
                            {
                                IDynamicObject dynamicObject = dynObjects[0] as IDynamicObject;
                                animationView = dynamicObject.AnimationViewElement;

                                if (animationView != null)
                                {
                                    // The array holds the primary view at index 0 followed by all
                                    // of AllAnimationViewElements; with two further elements its
                                    // length is 3. When AnimationViewElement is null the control
                                    // is not initialized in this pass.
                                    IAnimationView[] animationViews = new IAnimationView[dynamicObject.AllAnimationViewElements.Count + 1];
                                    animationViews[0] = animationView;
                                    for (int j = 0; j < dynamicObject.AllAnimationViewElements.Count; j++)
                                    {
                                        animationViews[j + 1] = (IAnimationView)dynamicObject.AllAnimationViewElements[j];
                                    }
                                    dynamicControl.InitializeHmiData(true, animationView, animationViews, captionControl, this.SnapInContext);
                                }

                            }
                            else
                            {
                                // Without a dynamic object, the control is still initialized with
                                // null views and its caption.
                                dynamicControl.InitializeHmiData(true, null, null, captionControl, SnapInContext);
                            }
                        }
                    }
                }
                catch (SystemException sex)
                {
                    // Any SystemException while parsing the tag or looking up services is logged;
                    // the method still reports the control as a dynamics control if the prefix
                    // matched.
                    ErrorService.AddMessageToLogFile(this, sex);
                }
            }
            return isDynamicsControl;
        }

        /// <summary>
        /// Connects or disconnect control to global events
        /// </summary>
        /// <param name="bConnect">connect or disconnect</param>
        private void ConnectOrDisconnectGlobalEvents(bool bConnect)
        {
            // On connect the event manager is resolved only if not already held and a context
            // exists.
            if (bConnect)
            {
                if (projectEventManager == null && snapInContext != null)
                {
                    projectEventManager = snapInContext.GetService(typeof(IEventManager)) as IEventManager;
                }
                // The culture subscription depends on the DeviceTypeChanged event existing; when
                // that event is missing neither handler is attached.
                if (projectEventManager != null && projectEventManager["DeviceTypeChanged"] != null)
                {
                    // OnDeviceTypeChanged is a virtual hook for subclasses; the culture handler
                    // reapplies resources only when handleOnCultureChanged is set.
                    projectEventManager["DeviceTypeChanged"].Targets += new DeviceTypeChangeEventHandler(OnDeviceTypeChanged);
                    // New handling due to error msg of obsoleted Event ObjectChanged 
                    IEvent myCultureChangedEvent = projectEventManager.GetEvent(GlobalEventNames.CultureChanged, true, EventPromoteFlags.NoException);
                    if (myCultureChangedEvent != null)
                    {
                        myCultureChangedEvent.Targets += new HmiObjectEventHandler(OnCultureChanged);
                    }
                }
            }
            else
            {
                if (projectEventManager != null)
                {
                    if (projectEventManager["DeviceTypeChanged"] != null)
                    {
                        // Removing with a new delegate instance works because delegate equality
                        // compares the target object and method.
                        projectEventManager["DeviceTypeChanged"].Targets -= new DeviceTypeChangeEventHandler(OnDeviceTypeChanged);
                        // New handling due to error msg of obsoleted Event ObjectChanged 
                        IEvent myCultureChangedEvent = projectEventManager.GetEvent(GlobalEventNames.CultureChanged, true, EventPromoteFlags.NoException);
                        if (myCultureChangedEvent != null)
                        {
                            myCultureChangedEvent.Targets -= new HmiObjectEventHandler(OnCultureChanged);
                        }
                    }
                    // Cleared so that the next connect resolves the manager from the current
                    // snapInContext; the SnapInContext setter relies on this.
                    projectEventManager = null;
                }
            }
        }

        /// <summary>
        /// Connects or disconnect control to hmi object events
        /// </summary>
        /// <param name="bConnect">connect or disconnect</param>
        private void ConnectOrDisconnectObjectEvents(bool bConnect)
        {
            // With a null selection neither object events nor language events are touched.
            if (selectedObjects != null)
            {
                foreach (object obj in selectedObjects)
                {
                    // Connect all simple HmiObject-events like "ObjectChanged" and "ObjectRenamed"
                    IHmiObjectEvents hmiObjectEvents = HmiObjectHelper.IHmiObjectEventsFromObject(obj);
                    // Objects exposing IHmiObjectEvents get the changed and renamed notifications.
                    if (hmiObjectEvents != null)
                    {
                        if (bConnect)
                        {
                            hmiObjectEvents.ObjectChangedEvent += new ObjectChangedEventHandler(OnObjectChanged);
                            hmiObjectEvents.ObjectRenamedEvent += new ObjectRenamedEventHandler(OnObjectRenamed);
                        }
                        else
                        {
                            hmiObjectEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(OnObjectChanged);
                            hmiObjectEvents.ObjectRenamedEvent -= new ObjectRenamedEventHandler(OnObjectRenamed);
                        }
                    }

                    // Connect advanced events like "ObjectPropertyChanged"
                    if (hmiObjectEvents == null)
                    {
                        // Only objects without IHmiObjectEvents are tried for
                        // IObjectPropertyChangedNotification, so one object never feeds both
                        // notification paths.
                        IObjectPropertyChangedNotification objNotification = obj as IObjectPropertyChangedNotification;
                        if (objNotification != null)
                        {
                            if (bConnect)
                            {
                                objNotification.ObjectPropertyChanged += new ObjectPropertyChangedEventHandler(OnObjectPropertyChanged);
                            }
                            else
                            {
                                objNotification.ObjectPropertyChanged -= new ObjectPropertyChangedEventHandler(OnObjectPropertyChanged);
                            }
                        }
                    }
                }

                // Connect project language changed event
                if (bConnect)
                {
                    // The checks on the stored handler make connecting idempotent; the language
                    // settings are reached through snapInContext, which must be set at this point.
                    if (this.languageChangingEventHandler == null && this.ProjectLanguageSettings != null)
                    {
                        this.languageChangingEventHandler = new EventHandler(this.OnLanguageChanging);
                        this.ProjectLanguageSettings.EditingLanguageChanging += this.languageChangingEventHandler;
                    }

                    if (this.languageChangedEventHandler == null && this.ProjectLanguageSettings != null)
                    {
                        this.languageChangedEventHandler = new EventHandler(this.OnLanguageChanged);
                        this.ProjectLanguageSettings.EditingLanguageChanged += this.languageChangedEventHandler;
                    }
                }
                else
                {
                    // The stored handler is cleared only when the language settings are reachable;
                    // if they are not, it remains stored and a later connect does not add another
                    // one.
                    if (this.languageChangingEventHandler != null && this.ProjectLanguageSettings != null)
                    {
                        this.ProjectLanguageSettings.EditingLanguageChanging -= this.languageChangingEventHandler;
                        this.languageChangingEventHandler = null;
                    }

                    if (this.languageChangedEventHandler != null && this.ProjectLanguageSettings != null)
                    {
                        this.ProjectLanguageSettings.EditingLanguageChanged -= this.languageChangedEventHandler;
                        this.languageChangedEventHandler = null;
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects the event handlers of all controls.
        /// </summary>
        private void DisconnectControlEvents()
        {
            // Removes only the drop-down handlers that FillForm added. It reads the current lists,
            // so it has to run before those lists are replaced.
            if (layoutControls != null)
            {
                foreach (Control c in layoutControls)
                {
                    UITypeControl uiTemp = c as UITypeControl;
                    if (uiTemp != null)
                    {
                        uiTemp.DropDownHolderOpened -= OnDropDownHolderOpened;
                        uiTemp.DropDownHolderClosed -= OnDropDownHolderClosed;
                    }
                }
            }

            if (dynamicsControls != null)
            {
                foreach (Control c in dynamicsControls)
                {
                    UITypeControl uiTemp = c as UITypeControl;
                    if (uiTemp != null)
                    {
                        uiTemp.DropDownHolderOpened -= OnDropDownHolderOpened;
                        uiTemp.DropDownHolderClosed -= OnDropDownHolderClosed;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the project language settings.
        /// </summary>
        private IProjectLanguageSettings ProjectLanguageSettings
        {
            // Resolved again on every access through IManagerHost; returns null when the manager
            // host, the language settings manager or settings of the expected type are missing.
            get 
            {
                IProjectLanguageSettings projectLanguageSettings = null;
                IManagerHost managerHost = this.snapInContext.GetService(typeof(IManagerHost)) as IManagerHost;
                if (managerHost != null)
                {
                    ILanguageSettingsManager languageSettingsManager = managerHost[TypeResolver.TextLanguageSettings] as ILanguageSettingsManager;
                    if (languageSettingsManager != null)
                    {
                        projectLanguageSettings = languageSettingsManager.LanguageSettings as IProjectLanguageSettings;
                    }
                }

                return projectLanguageSettings;
            }
        }
        /// <summary>
        /// Update Methods for Controls 
        /// </summary>
        public void UpdateEnableControls()
        {
            // Lets every bound dynamics and layout control recompute its enabled state; tab
            // controls and tagged controls that are not UITypeControl are not visited.
            if (!this.IsDisposed)
            {
                this.SuspendLayout();

                //update dynamic controls
                if (dynamicsControls != null)
                {
                    foreach (Control c in dynamicsControls)
                    {
                        UITypeControl uiTemp = c as UITypeControl;
                        if (uiTemp != null)
                        {
                            uiTemp.EnableControls();
                        }
                    }
                }

                //update normal static controls
                if (layoutControls != null)
                {
                    foreach (Control c in layoutControls)
                    {
                        UITypeControl uiTemp = c as UITypeControl;
                        if (uiTemp != null)
                        {
                            uiTemp.EnableControls();
                        }
                    }
                }

                // Resuming with true forces a layout pass, and Invalidate(true) repaints all child
                // controls as well.
                this.ResumeLayout(true);
                this.Invalidate(true);
            }
        }

        /// <summary>
        /// Update the whole form after elements were added or even deleted
        /// </summary>
        public void RefreshForm()
        {
            // Re-reads values into the existing controls without rebuilding the lists unless they
            // were never built, so controls are not re-bound to a different property set.
            if (!this.IsDisposed)
            {
                this.SuspendLayout();
                try
                {
                    //get controls of the form
                    if (layoutControls == null)
                    {
                        GetControlsToBeDisplayed();
                    }

                    // update dynamic controls
                    foreach (Control c in dynamicsControls)
                    {
                        // Dynamics controls are re-initialized from their tags rather than
                        // refreshed with the selection.
                        UITypeControl uiTemp = c as UITypeControl;
                        if (uiTemp != null)
                        {
                            SetUITypeControlForDynamics(uiTemp);
                        }
                    }

                    //update normal static controls
                    foreach (Control c in layoutControls)
                    {
                        UITypeControl uiTemp = c as UITypeControl;
                        if (uiTemp != null)
                        {
                            uiTemp.RefreshContent(selectedObject, selectedObjects);
                        }
                    }

                    //update all tab controls
                    foreach (PropertyTabControl tabControl in tabControls)
                    {
                        tabControl.RefreshContent(selectedObject, selectedObjects);
                    }
                }
                catch (SystemException sex)
                {
                    // A SystemException stops the remaining refreshes for this call, but layout is
                    // still resumed and the control repainted.
                    ErrorService.AddMessageToLogFile(this, sex);
                }

                this.ResumeLayout(true);
                this.Invalidate(true);
            }
        }
       
        /// <summary>
        /// Update a specific property after it has been changed
        /// </summary>
        public void RefreshProperty(string refreshPropertyName)
        {
            // Refreshes only the controls bound to one property. When the name is a culture name,
            // every layout and tab control is refreshed instead. The lists must already have been
            // built by FillForm or RefreshForm.
            if (!this.IsDisposed)
            {
                this.SuspendLayout();

                // update normal static controls
                foreach (Control c in layoutControls)
                {
                    // Layout controls never carry the "Dynamics_" prefix after
                    // GetControlsToBeDisplayed, so the dynamics check returns false here and the
                    // name comparison decides.
                    UITypeControl uiTemp = c as UITypeControl;
                    if (uiTemp != null)
                    {
                        // don't dynamics controls twice
                        if (!SetUITypeControlForDynamics(uiTemp))
                        {
                            if (uiTemp.Tag != null)
                            {
                                // Exact string match between the tag and the property name decides
                                // whether this control is refreshed.
                                if (refreshPropertyName == uiTemp.Tag.ToString() ||
                                    CultureInfoX.IsCultureName(refreshPropertyName))
                                {
                                    try
                                    {
                                        uiTemp.RefreshContent(selectedObject, selectedObjects);
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorService.AddMessageToLogFile(this, ex);
                                    }
                                }
                            }
                        }
                    }
                }

                //update all tab controls
                foreach (PropertyTabControl tabControl in tabControls)
                {
                    if (tabControl.BindPropertyName != null)
                    {
                        // Tab controls match on BindPropertyName, with the same culture-name rule
                        // as the layout controls.
                        if (refreshPropertyName == tabControl.BindPropertyName.ToString() ||
                            CultureInfoX.IsCultureName(refreshPropertyName))
                        {
                            try
                            {
                                tabControl.RefreshContent(selectedObject, selectedObjects);
                            }
                            catch (Exception ex)
                            {
                                ErrorService.AddMessageToLogFile(this, ex);
                            }
                        }
                    }
                }

                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Queues the dynamics sentinel instead of refreshing directly, so the refresh is merged
        /// with other pending changes and runs once on the UI thread. Returns false and queues
        /// nothing when no dynamics controls exist or the control is disposed.
        /// </summary>
        public bool RefreshDynamicControls()
        {
            bool dynControlsExists = false;
            if (!this.IsDisposed)
            {
                if (dynamicsControls != null && 0 < dynamicsControls.Count)
                {
                    dynControlsExists = true;
                }

                if (dynControlsExists)
                {
                    // Queued with None, so if another pending change asks for All or Repaint the
                    // sentinel is not handled by name; those paths re-initialize the dynamics
                    // controls through FillForm or RefreshAllPropertyControls anyway.
                    DoTriggerObjectChanged(DynamicRefreshRequiredID, RefreshProperties.None);
                }
            }
            return dynControlsExists;
        }

        /// <summary>
        /// Defers the work to the UI thread through BeginInvoke, which needs a created window
        /// handle; the call returns before the refresh runs.
        /// </summary>
        public void EditingLanguageChanged()
        {
            if (!this.IsDisposed)
            {
                BeginInvoke(new MethodInvoker(this.EditingLanguageChanged_Worker));
            }
        }

        /// <summary>
        /// Re-checks disposal because the control may have been disposed between queuing and
        /// execution.
        /// </summary>
        private void EditingLanguageChanged_Worker()
        {
            if (!this.IsDisposed)
            {
                this.RefreshAllPropertyControls();
                // Values are refreshed first, then enabled states, so enabling can depend on the
                // freshly shown values.
                this.UpdateEnableControls();
            }
        }

        /// <summary>
        /// Walks taggedControls, which also contains hidden and dynamics controls. Dynamics
        /// controls are re-initialized from their tags and every other UITypeControl gets
        /// RefreshContent; tab controls are not refreshed here.
        /// </summary>
        protected void RefreshAllPropertyControls()
        {
            if (!this.IsDisposed)
            {
                this.SuspendLayout();

                // update normal static controls
                if (taggedControls != null)
                {
                    foreach (Control c in taggedControls)
                    {
                        UITypeControl uiTemp = c as UITypeControl;
                        if (uiTemp != null)
                        {
                            // don't dynamics controls twice
                            if (!SetUITypeControlForDynamics(uiTemp))
                            {
                                if (uiTemp.Tag != null)
                                {
                                    try
                                    {
                                        uiTemp.RefreshContent(selectedObject, selectedObjects);
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failing control is logged and the loop continues with
                                        // the next one.
                                        ErrorService.AddMessageToLogFile(this, ex);
                                    }
                                }
                            }
                        }
                    }
                }

                this.ResumeLayout(false);
            }
        }
        #endregion

        #region member

        /// <summary>
        /// Stretch scales the image to the client area without clearing first; LeftTop clears to
        /// the back colour and draws the image at its natural size in the top left corner; any
        /// other mode with an image, that is Tile, uses the base painting. With mode None or no
        /// image only the back colour is painted.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pe)
        {
            if (ImageMode.None != backImageMode && BackgroundImage != null)
            {
                // Paint the background image
                switch (backImageMode)
                {
                    case ImageMode.Stretch:

                        pe.Graphics.DrawImage(BackgroundImage, ClientRectangle);

                        break;

                    case ImageMode.LeftTop:
                        // Clear the background
                        try
                        {
                            // An ExternalException from GDI+ during Clear is ignored so that
                            // painting continues with the image.
                            pe.Graphics.Clear(this.BackColor);
                        }
                        catch (ExternalException)
                        {
                        }
                        // Draw image in the left top corner
                        pe.Graphics.DrawImage(BackgroundImage, 0, 0, BackgroundImage.Width, BackgroundImage.Height);
                        break;
                    default:
                        // Tile has no own drawing code and is painted by the base class.
                        base.OnPaintBackground(pe);
                        break;
                }
            }
            else
            {
                // Clear the background
                try
                {
                    // Same handling as above: a failed clear is ignored.
                    pe.Graphics.Clear(this.BackColor);
                }
                catch (ExternalException)
                {
                }
            }
        }

        /// <summary>
        /// DoTriggerObjectChanged only queues the collector once a handle exists, so changes
        /// reported earlier wait in propertiesUpdateRequired and are flushed here.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Collect ObjectEvents that occured while handle has not been created yet
            bool fireDelayed = false;
            // Nothing is queued during a UI freeze; UIFreezeEnd_Handler flushes the table once the
            // freeze ends.
            if (!UIFreezeHandler.IsUIFreezeActive)
            {
                lock (propertiesUpdateRequired)
                {
                    // When a collector is already pending it will pick up the waiting entries
                    // itself, so no second call is queued.
                    if (!bObjectChangedEventCollectorPending)
                    {
                        fireDelayed = propertiesUpdateRequired.Count != 0;
                        if (fireDelayed)
                        {
                            bObjectChangedEventCollectorPending = true;
                        }
                    }
                }
            }

            if (fireDelayed)
            {
                MethodInvoker method = new MethodInvoker(ObjectChangedEventCollector);
                // Queued outside the lock; the collector takes the same lock when it runs.
                BeginInvoke(method);
            }
        }

        // catch all exceptions which occured at an event handler, that leads to a crash of the visual studio
        internal static void CheckRethrowGlobalExceptions(object sender, Exception ex)
        {
            // OutOfMemoryException and StackOverflowException are rethrown; every other exception
            // is reported on the warning channel and swallowed, so an event handler failure does
            // not propagate into the host.
            if (ex is OutOfMemoryException)
                throw ex;
            if (ex is StackOverflowException)
                throw ex;
            // all others are considered as passable

            ErrorService.AddMessage(sender, OutputChannels.Warning, ex);
        }

        /// <summary>
        /// Exceptions raised by visibility-change handlers are filtered through
        /// CheckRethrowGlobalExceptions.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            try
            {
                base.OnVisibleChanged(e);
            }
            catch (Exception ex)
            {
                CheckRethrowGlobalExceptions(this, ex);
            }
        }

        #endregion

        #region properties
        /// <summary>
        /// The Development environment this editor is running in.
        /// </summary>
        [Browsable(false)]
        public IContext SnapInContext
        {
            get
            {
                return snapInContext;
            }
            set
            {
                // Disconnects from the old context's event manager before replacing the context
                // and then connects to the new one; assigning the same context again re-subscribes
                // once, not twice.
                ConnectOrDisconnectGlobalEvents(false);
                snapInContext = value;
                ConnectOrDisconnectGlobalEvents(true);
            }
        }

        /// <summary>
        /// Returns the selected Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject objects.
        /// </summary>
        [Browsable(false)]
        public object[] SelectedObjects
        {
            // The array set by SetSelection or ClearCache, returned as is.
            get
            {
                return selectedObjects;
            }
        }

        /// <summary>
        /// The Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject object that is
        /// currently shown and edited.
        /// </summary>
        [Browsable(false)]
        public virtual object SelectedObject
        {
            get
            {
                return selectedObject;
            }
            set
            {
                // Setting this property passes a null array, so the selection becomes a
                // one-element array around the value, or null when the value is null.
                SetSelection(value, null);
            }
        }

        /// <summary>
        /// Sets the selected object(s). refreshs the form
        /// </summary>
        public virtual void SetSelection(object primarySelectedObject, object[] selectedObjectsArray)
        {
            // Order: subclass hook, disconnect the old objects, compare old and new selection,
            // store, connect the new objects, drop pending changes, rebuild, subclass hook.
            // IsCompleteRefreshRequired has to run before the fields are overwritten because it
            // compares against them.
            if (!this.IsDisposed)
            {
                object[] newSelections;
                // Example: SetSelection(obj, null) gives selectedObjects = {obj};
                // SetSelection(null, arr) sets both fields to null and ignores arr.
                if (primarySelectedObject != null)
                {
                    if (selectedObjectsArray != null)
                    {
                        newSelections = selectedObjectsArray;
                    }
                    else
                    {
                        newSelections = new object[]{ primarySelectedObject };
                    }
                }
                else
                {
                    newSelections = null;
                }

                OnBeforeSelectionChanged(primarySelectedObject, newSelections);
                // Disconnect uses the old selectedObjects, so it must come before the fields
                // change.
                ConnectOrDisconnectObjectEvents(false);

                bool bCompleteRefreshRequired = IsCompleteRefreshRequired(primarySelectedObject, newSelections, selectedObject, selectedObjects);

                selectedObject = primarySelectedObject;
                selectedObjects = newSelections;

                ConnectOrDisconnectObjectEvents(true);

                //
                // No PropertyChange event will occur after form has been freshly renewed
                //
                lock (propertiesUpdateRequired)
                {
                    propertiesUpdateRequired.Clear();
                }

                if (selectedObject != null)
                {
                    // Both branches run FillForm; the complete refresh also rebuilds the property
                    // name cache first, since an object of another type or device type can expose
                    // a different browsable property set. Without it FillForm would reuse the old
                    // names.
                    if (bCompleteRefreshRequired)
                    {
                        GetObjectPropertyNames(true);
                        FillForm();
                    }
                    else
                    {
                        FillForm();
                    }
                }
                // Called even when the new selection is null and nothing was filled.
                OnAfterSelectionChanged();
            }
        }

        /// <summary>
        /// Called before the currently displayed object(s) is/are changed.
        /// </summary>
        /// <param name="primarySelectedObject">Selected object</param>
        /// <param name="selectedObjectsArray">All selected objects</param>
        protected virtual void OnBeforeSelectionChanged(object primarySelectedObject, object[] selectedObjectsArray)
        {
        }

        /// <summary>
        /// Called after the currently displayed object(s) has/have been changed.
        /// </summary>
        protected virtual void OnAfterSelectionChanged()
        {
        }

        /// <summary>
        /// Determines whether the complete editor must be refreshed
        /// instead of updating only the changed properties
        /// </summary>
        /// <param name="newObject">new primary selection</param>
        /// <param name="newObjects">new selection array</param>
        /// <param name="currentObject">current primary selection</param>
        /// <param name="currentObjects">current selection array</param>
        protected virtual bool IsCompleteRefreshRequired(object newObject, object[] newObjects, object currentObject, object[] currentObjects)
        {
            // Defaults to true: only two non-null objects of the same runtime type whose HMI
            // devices exist and share a DeviceType skip the cache rebuild. Example: switching
            // between two objects of the same type on devices with different device types returns
            // true.
            bool bRefreshRequired = true;

            if (newObject != null && currentObject != null &&
                newObject.GetType() == currentObject.GetType())
            {
                try
                {
                    IHmiDevice hmiDeviceNew =
                        HmiObjectHelper.IHmiDeviceFromHMIObject(HmiObjectHelper.IHmiObjectFromObject(newObject));
                    IHmiDevice hmiDeviceCurrent =
                        HmiObjectHelper.IHmiDeviceFromHMIObject(HmiObjectHelper.IHmiObjectFromObject(currentObject));

                    if (hmiDeviceNew != null && hmiDeviceCurrent != null &&
                        hmiDeviceNew.DeviceType == hmiDeviceCurrent.DeviceType)
                    {
                        // There's no difference in setting values of 2 objects of the same type
                        bRefreshRequired = false;
                    }
                }
                catch (Exception ex)
                {
                    // An exception during the device lookup is logged and keeps the default true.
                    ErrorService.AddMessageToLogFile(this, ex);
                }
            }

            return bRefreshRequired;
        }

        /// <summary>
        /// current animation index
        /// </summary>
        [Browsable(false)]
        public int AnimationIndex
        {
            get
            {
                return animationIndex;
            }
            set
            {
                // Stored only; no code shown here reads it.
                animationIndex = value;
            }
        }

        /// <summary>
        /// the current text display of the object, used for static texts
        /// </summary>
        [Localizable(true)]
        public string TextDisplay
        {
            get
            {
                return textDisplay;
            }
            set
            {
                textDisplay = value;
            }
        }

        /// <summary>
        /// <para>Specifies how the background image is displayed.</para>
        /// </summary>
        /// <remarks>
        /// <para>If changind this from <see cref="Tile"/> to <see cref="Stretch"/> in particular please
        /// make sure that the image doesn't look weird with white borders, etc.</para>
        /// </remarks>
        [Category("Appearance"),
        Description("Determine how background image is drawn.")]
        public ImageMode BackgroundImageMode
        {
            set
            {
                // We disable the logic of the base class and set this value to none.
                // This way we still have a logic for ourselves but don't interfere with the base class.
                backImageMode = ImageMode.None;
            }
            get
            {
                return backImageMode;
            }
        }

        /// <summary>
        /// SPR WT#16106 WOW64ModalFix
        /// </summary>
        [Browsable(false)]
        public bool KeepAlive
        {
            set
            {
                // Also set and cleared by the drop-down open and close handlers, so an outside
                // value can be overwritten by them.
                keepAlive = value;
            }

            get
            {
                return keepAlive;
            }
        }

        /// <summary>
        /// this overloads refresh is called just for some CustomTypeEditors
        /// </summary>
        /// <param name="MySelectedObject">selected object</param>
        public void ClearCache(object MySelectedObject)
        {
            // Replaces the selection field without disconnecting events, clearing pending changes
            // or refreshing any control; the other overload does the same for the array.
            selectedObject = MySelectedObject;
        }

        /// <summary>
        /// this overloads refresh is called just for some 
        /// </summary>
        /// <param name="mySelectedObjects">selectedObjects object</param>
        public void ClearCache(object[] mySelectedObjects)
        {
            selectedObjects = mySelectedObjects;
        }


        // by-value-data assured transaction support
        // before setting a serializable data-object, a transaction-handling might be done
        // the transaction-host represents this data-object designtiming
        // the TemplateUIEditorHost represents this uitypeeditors
        private ITransactionHost transactionHost = null;
        /// <summary>
        /// Get/set the TransactionHost of TemplateUIEditorHost for employing undo/redo as well as clipboard command
        /// by-values serializable data-holder
        /// </summary>
        public ITransactionHost TransactionHost
        {
            set
            {
                // The before and after hooks run only when the reference actually changes;
                // assigning the same host again does nothing.
                if (value != transactionHost)
                {
                    OnBeforeTransactionHostChanged();
                    transactionHost = value;
                    OnAfterTransactionHostChanged();
                }
            }
            get
            {
                return transactionHost;
            }
        }

        /// <summary>
        /// Hook called by the TransactionHost setter while the old host is still stored.
        /// </summary>
        protected virtual void OnBeforeTransactionHostChanged()
        {
        }

        /// <summary>
        /// Hook called by the TransactionHost setter after the new host is stored.
        /// </summary>
        protected virtual void OnAfterTransactionHostChanged()
        {
        }

        #endregion

        #region IServiceProvider Interface

        /// <summary>
        /// Gets the requested service.
        /// 
        /// First the service provided by this instance are checked. If no instance of the desired service is provided here,
        /// the GetService method of the parent object is run. Usually, this parent is the current design-view in this application.
        /// 
        /// The template-editors usually do not have a parent.
        ///
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>Service instance or null.</returns>
        public object GetService(Type serviceType)
        {
            // Lookup order: ITransactionHost is answered from the stored host; IGlobalFocusService
            // is answered by the parent's provider, even with null; everything else, including a
            // null transaction host and the focus service without a parent provider, goes to the
            // base control's GetService.
            object service = null;

            if (serviceType == typeof(ITransactionHost))
            {
                service = this.transactionHost;
            }

            if (service == null)
            {
                // For the focus service the request is forwarded to the parent provider.
                if (serviceType == typeof(IGlobalFocusService))
                {
                    Control parent = this.Parent;
                    if (parent != null)
                    {
                        IServiceProvider sp = parent as IServiceProvider;
                        if (sp != null)
                            return sp.GetService(serviceType);
                    }
                }
                
            }

            if (service == null)
            {
                service = base.GetService(serviceType);
            }

            return service;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// repsond to changes in the device type of the currently edited hmi-object.
        /// </summary>
        protected virtual void OnDeviceTypeChanged(object Source, DeviceTypeChangeEventArgs e)
        {
        }


        /// <summary>
        /// OnObjectPropertyChanged is called when the selected object has changed
        /// </summary>
        protected virtual void OnObjectPropertyChanged(object sender, ObjectPropertyChangedEventArgs e)
        {
            // Unlike OnObjectChanged, this path does not check for a deleted object and does not
            // queue font-dependent properties.
            if (e != null && sender != null && selectedObject != null)
            {
                RefreshProperties refType = PropertyRefreshType(e.PropertyName);
                DoTriggerObjectChanged(e.PropertyName, refType);

                // The virtual overload runs synchronously when the notification arrives, before
                // the queued collector refreshes any control.
                OnObjectChanged(sender, e.PropertyName, refType);
            }
        }

        protected virtual void OnLanguageChanged(object sender, EventArgs e)
        {
            // RefreshForm re-reads values into all bound controls; the control lists are not
            // rebuilt.
            this.RefreshForm();
        }

        protected virtual void OnLanguageChanging(object sender, EventArgs e)
        {
            // Only layout controls derived from UITypeControlBase are told; dynamics and tab
            // controls are skipped.
            if (this.layoutControls != null && 0 < this.layoutControls.Count)
            {
                for (int i = 0; i < this.layoutControls.Count; i++)
                {
                    UITypeControlBase uiTemp = this.layoutControls[i] as UITypeControlBase;
                    if (uiTemp != null)
                    {
                        uiTemp.DevelopmentLanguageChanging();
                    }
                }
            }
        }

        // we need this touch rename objects, (most of the time the Name-Property isn't part
        // of the affected property set
        protected virtual void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            // Deleted selections are ignored. "Name" is queued with None, giving a per-property
            // refresh of controls tagged "Name" unless another pending entry raises the batch
            // level.
            if (e != null && sender != null && selectedObject != null && !HmiObjectHelper.IsDeletedHMIObject(selectedObject))
            {
                DoTriggerObjectChanged("Name", RefreshProperties.None);

                OnObjectChanged(sender, "Name", RefreshProperties.None);
            }
        }

        protected virtual void OnObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            // Deleted selections are ignored. After the property itself is queued, text properties
            // that use it as their font are queued too.
            if (e != null && sender != null && selectedObject != null && !HmiObjectHelper.IsDeletedHMIObject(selectedObject))
            {
                RefreshProperties refType = PropertyRefreshType(e.PropertyName);
                DoTriggerObjectChanged(e.PropertyName, refType);
                TriggerConnectedProperties(e.PropertyName);

                OnObjectChanged(sender, e.PropertyName, refType);
            }
        }

        public virtual void OnDropDownHolderOpened(object sender, EventArgs e)
        {
            // Set by any hosted control's drop-down opening; with two overlapping drop-downs the
            // first close already clears it.
            keepAlive = true;
        }

        public virtual void OnDropDownHolderClosed(object sender, EventArgs e)
        {
            keepAlive = false;
        }

        /// <summary>
        /// Reads the RefreshPropertiesAttribute of the named property over all properties of
        /// selectedObject, not only browsable ones. Returns None when there is no selection, the
        /// name is empty or unknown, or the attribute is absent.
        /// </summary>
        private RefreshProperties PropertyRefreshType(string propertyName)
        {
            RefreshProperties refType = RefreshProperties.None;
            if (selectedObject != null && !string.IsNullOrEmpty(propertyName))
            {
                PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(selectedObject);
                if (propertyDescriptorCollection != null && 0 < propertyDescriptorCollection.Count)
                {
                    PropertyDescriptor propDescriptor = propertyDescriptorCollection[propertyName];
                    if (propDescriptor != null)
                    {
                        RefreshPropertiesAttribute refPropAttribute = propDescriptor.Attributes[typeof(RefreshPropertiesAttribute)] as RefreshPropertiesAttribute;
                        if (refPropAttribute != null)
                        {
                            refType = refPropAttribute.RefreshProperties;
                        }
                    }
                }
            }
            return refType;
        }

        /// <summary>
        /// Merges by strength, None &lt; Repaint &lt; All. Example: "Text" queued as None then
        /// Repaint is stored as Repaint; a later None leaves Repaint; All then overrides it; once
        /// All is stored nothing lowers it. Null or empty names are stored under the sentinel key
        /// as All.
        /// </summary>
        protected void DoTriggerObjectChanged(string changedPropertyName, RefreshProperties refreshType)
        {
            if (!this.IsDisposed)
            {
                string propName = changedPropertyName;
                if (string.IsNullOrEmpty(propName))
                {
                    propName = EmptyPropertyNameRefreshRequiredID;
                    refreshType = RefreshProperties.All;
                }

                bool bFireEvent = false;

                lock (this.propertiesUpdateRequired)
                {
                    if (!this.propertiesUpdateRequired.ContainsKey(propName))
                    {
                        this.propertiesUpdateRequired.Add(propName, refreshType);
                    }
                    else
                    {
                        // A stored All has no case, so it is never changed.
                        switch ((RefreshProperties)this.propertiesUpdateRequired[propName])
                        {
                            case RefreshProperties.None:

                                // We always need to refresh (or keep to refresh) this property
                                // since this is the first event
                                if (RefreshProperties.None != refreshType)
                                {
                                    this.propertiesUpdateRequired[propName] = refreshType;
                                }
                                break;

                            case RefreshProperties.Repaint:
                                // There can be only one unless when it's a complete update
                                if (RefreshProperties.All == refreshType)
                                {
                                    this.propertiesUpdateRequired[propName] = refreshType;
                                }
                                break;
                        }
                    }

                    // The collector is queued only with a handle, no pending collector and no
                    // active freeze; otherwise the entry waits and is flushed by the pending
                    // collector, OnHandleCreated or UIFreezeEnd_Handler.
                    if (this.IsHandleCreated && !this.bObjectChangedEventCollectorPending)
                    {
                        if (!Siemens.Welrator.Hmi.Utah.Common.Services.UIFreezeHandler.IsUIFreezeActive)
                        {
                            bFireEvent = this.propertiesUpdateRequired.Count != 0;
                            if (bFireEvent)
                            {
                                this.bObjectChangedEventCollectorPending = true;
                            }
                        }
                    }
                }

                // Process property changes
                if (bFireEvent)
                {
                    // Queued after the lock is released; the collector takes the same lock when it
                    // runs.
                    MethodInvoker method = new MethodInvoker(this.ObjectChangedEventCollector);
                    BeginInvoke(method);
                }
            }
        }

        /// <summary>
        /// Flushes changes held back during a UI freeze. BeginInvoke needs a handle, so without one
        /// nothing happens and OnHandleCreated flushes later.
        /// </summary>
        private void UIFreezeEnd_Handler(object sender, EventArgs args)
        {
            if (!this.IsDisposed && this.IsHandleCreated)
            {
                // Refresh the form
                bool bFireEvent = false;
                lock (this.propertiesUpdateRequired)
                {
                    if (!this.bObjectChangedEventCollectorPending)
                    {
                        bFireEvent = this.propertiesUpdateRequired.Count != 0;
                        if (bFireEvent)
                        {
                            this.bObjectChangedEventCollectorPending = true;
                        }
                    }
                }

                // Process property changes
                if (bFireEvent)
                {
                    MethodInvoker method = new MethodInvoker(this.ObjectChangedEventCollector);
                    BeginInvoke(method);
                }
            }
        }

        /// <summary>
        /// Snapshots and clears the pending table under the lock, then processes the snapshot
        /// without holding it, so notifications arriving meanwhile start a new batch. Priority: any
        /// All gives a full rebuild, else any Repaint refreshes every tagged control, else each
        /// name is refreshed on its own.
        /// </summary>
        private void ObjectChangedEventCollector()
        {
            if (!this.IsDisposed)
            {
                // During a freeze the batch stays in the table and only the pending flag is reset,
                // so that UIFreezeEnd_Handler can queue a new collector.
                if (!Siemens.Welrator.Hmi.Utah.Common.Services.UIFreezeHandler.IsUIFreezeActive)
                {
                    Hashtable savedProperties = null;
                    lock (this.propertiesUpdateRequired)
                    {
                        if (0 < this.propertiesUpdateRequired.Count)
                        {
                            savedProperties = this.propertiesUpdateRequired.Clone() as Hashtable;

                            this.propertiesUpdateRequired.Clear();
                        }

                        // The flag is reset even when the table was empty, so the next change
                        // queues a new call.
                        this.bObjectChangedEventCollectorPending = false;
                    }

                    // A batch for a selection that was deleted in the meantime is dropped without
                    // refreshing anything.
                    if (savedProperties != null && savedProperties.Count > 0 && !HmiObjectHelper.IsDeletedHMIObject(this.selectedObject))
                    {
                        OnBeforeAnyPropertyChanged();

                        // if a formular must refreshed, we refresh it compeletly
                        if (savedProperties.ContainsValue(RefreshProperties.All))
                        {
                            // Example: a batch {"Text": None, "Font": Repaint} contains Repaint,
                            // so every tagged control is refreshed and the per-name pass,
                            // including the dynamics sentinel, is skipped. A batch with any All
                            // gets a rebuilt property cache and FillForm instead.
                            OnPropertyChanged(null, RefreshProperties.All);

                            //get cache properties values again
                            GetObjectPropertyNames(true);
                            // The property cache is rebuilt first so that FillForm picks up
                            // properties that appeared or disappeared.
                            FillForm();
                            UpdateEnableControls();
                        }
                        else if (savedProperties.ContainsValue(RefreshProperties.Repaint))
                        {
                            OnPropertyChanged(null, RefreshProperties.Repaint);
                            RefreshAllPropertyControls();
                            UpdateEnableControls();
                        }
                        else
                        {
                            // otherwise we only updated the input values of our forms control
                            foreach (object property in savedProperties.Keys)
                            {
                                string changedPropertyName = property as string;
                                // Keys are always strings because DoTriggerObjectChanged replaces
                                // null or empty names with the sentinel key.
                                if (!string.IsNullOrEmpty(changedPropertyName))
                                {
                                    // Dynamic refresh
                                    if (DynamicRefreshRequiredID == changedPropertyName)
                                    {
                                        // The dynamics sentinel re-initializes each dynamics
                                        // control from its tag and is skipped for
                                        // OnPropertyChanged and RefreshProperty.
                                        if (dynamicsControls != null && 0 < dynamicsControls.Count)
                                        {
                                            for (int i = 0; i < dynamicsControls.Count; i++)
                                            {
                                                UITypeControl uiTemp = dynamicsControls[i] as UITypeControl;
                                                if (uiTemp != null)
                                                {
                                                    SetUITypeControlForDynamics(uiTemp);
                                                }
                                            }
                                        }
                                        continue;
                                    }

                                    // Standard refresh
                                    OnPropertyChanged(changedPropertyName, RefreshProperties.None);

                                    // Refresh affected ui types
                                    RefreshProperty(changedPropertyName);
                                }
                            }
                            // Enabled states are recomputed once after all names were refreshed,
                            // not per name.
                            UpdateEnableControls();
                        }

                        // Runs once per processed batch, after all controls were refreshed.
                        OnAfterAllPropertiesChanged();
                    }
                }
                else
                {
                    // Reset state
                    lock (this.propertiesUpdateRequired)
                    {
                        this.bObjectChangedEventCollectorPending = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Called synchronously from the event handlers as each notification arrives, before the
        /// queued collector refreshes any control.
        /// </summary>
        protected virtual void OnObjectChanged(object sender, string propertyName, RefreshProperties refreshType)
        {
        }

        /// <summary>
        /// Called once per processed batch before any control is refreshed.
        /// </summary>
        protected virtual void OnBeforeAnyPropertyChanged()
        {
        }

        /// <summary>
        /// Receives null for All and Repaint batches, and is called once per changed name
        /// otherwise, excluding the dynamics sentinel.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName, RefreshProperties refreshType)
        {
        }

        /// <summary>
        /// Called at the end of each processed batch, after all controls were refreshed.
        /// </summary>
        protected virtual void OnAfterAllPropertiesChanged()
        {
        }
        #endregion

        #region Imagemode enumeration

        /// <summary>
        /// Imagemode enumeration
        /// </summary>
        public enum ImageMode
        {
            /// <summary>
            /// No painting code handles Tile, so the base class paints it.
            /// </summary>
            Tile, 
            Stretch,
            LeftTop,  
            /// <summary>
            /// With None only the back colour is painted.
            /// </summary>
            None       // return back the original image
        }

        #endregion

        #region formmanager functionality

        /// <summary>
        /// Returns an intersection between two StringCollection
        /// </summary>
        public StringCollection FilterStringList(StringCollection col1, StringCollection col2)
        {
            // Intersection in the order of col1, using exact, case-sensitive comparison; returns
            // null when either input is null. Each element of col1 that appears in col2 is added,
            // so duplicates in col1 repeat: {"A", "B", "A"} with {"A"} gives {"A", "A"}.
            StringCollection result = null;
            if (col1 != null && col2 != null)
            {
                result = new StringCollection();
                foreach (string prop1 in col1)
                {
                    foreach (string prop2 in col2)
                    {
                        if (prop1 == prop2)
                        {
                            result.Add(prop1);
                            // The inner loop stops at the first match, so duplicates in col2 do
                            // not add an element twice.
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the category of the property. This information is used by the edit view that includes the form manager.
        /// </summary>
        /// <param name="propertyName">property name</param>
        public string GetCategory(string propertyName)
        {
            // Uses the property set of the object's type converter, without a browsable filter.
            // Returns String.Empty when there is no selection, the converter exposes no
            // properties, the name is unknown, the category is null, or reading it throws.
            string category = String.Empty;

            if (SelectedObject != null)
            {
                PropertyDescriptorCollection propCol = TypeDescriptor.GetConverter(SelectedObject).GetProperties(SelectedObject);
                if (propCol != null)
                {
                    PropertyDescriptor descr = propCol[propertyName];
                    if (descr != null)
                    {
                        try
                        {
                            category = descr.Category;
                            if (category == null) category = String.Empty;
                        }
                        catch (SystemException Sys)
                        {
                            ErrorService.AddMessageToLogFile(this, Sys);
                            category = String.Empty;
                        }
                    }
                }
            }

            return category;
        }

        //recursive method for setting new language setting throughout all TextResource
        private void OnCultureChanged(Control.ControlCollection controls, ComponentResourceManager resources)
        {
            // Applies localized resources to each control by its Name, refreshes UITypeControlBase
            // content, then descends into the children.
            foreach (Control control in controls)
            {
                resources.ApplyResources(control, control.Name);
                if(control is UITypeControlBase)
                    ((UITypeControlBase)control).RefreshContent();
                if(control.Controls != null)
                    OnCultureChanged(control.Controls, resources);
            }
        }

        //recieve change language event
        protected virtual void OnCultureChanged(object sender, HmiObjectEventArgs args)
        {
            if (handleOnCultureChanged && Controls != null)
            {
                // The resource manager is created for the runtime type, so a subclass's resources
                // are used; "$this" is the designer key for the control itself, applied after all
                // children.
                ComponentResourceManager resources = new ComponentResourceManager(GetType());
                SuspendLayout();
                OnCultureChanged(Controls, resources);
                resources.ApplyResources(this, "$this");
                ResumeLayout(false);
            }
        }
        #endregion
        #region WndProc overrides

        /// <summary>
        /// Mouse wheel takes focus only when a scroll bar is active; mouse activation always takes
        /// focus. The message is passed to the base class in every case.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // If the scroll state is changed explicitly then we get focus ignoring any reantrancy loop
            if (m.Msg == 0x020A /*WM_MOUSEWHEEL */)
            {
                // Without an active scroll bar the wheel message passes on without changing focus.
                if (this.VScroll || this.HScroll)
                {
                    this.Focus();
                }
            }
            // Allow this editor to have focus
            // OnMouse_CLICKS we get focus even it is cached SMP/OB_38262
            else if (m.Msg == 0x0021 /* WM_MOUSEACTIVATE*/)
            {
                this.Focus();
            }

            // Pass message to base class
            base.WndProc(ref m);
        }

        #endregion
    }
}
