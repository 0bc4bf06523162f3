/*
 * Provides a base user control for property value editors that are hosted either in a PropertyGrid
 * drop-down, reached through an ITypeDescriptorContext, or in a toolbar split-button popup. A
 * session begins with Start, which clears the cached selection state, stores the type context, the
 * framework context and the starting value, and can subscribe to project language changes. End
 * detaches that subscription and clears the same state. In the toolbar path, ShowDropDown moves
 * the control into the popup container and loads the current value from the selected object, and
 * SetPropertyValue writes a chosen value back inside a UtahTransaction after first dispatching a
 * command. Services are resolved lazily from the context and cached in fields.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    using DevExpress.XtraBars;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
    using Siemens.Welrator.Hmi.Utah.Device;
    using Siemens.Welrator.Hmi.Utah.Framework;
    using Siemens.Welrator.Hmi.Utah.Framework.Resources;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// Derived editors customize behaviour by overriding Value or SelectedObject, CloseEditor,
    /// CloseDropDown, ChangeToolButtonImage and the size hooks. By default Value and SelectedObject
    /// share the selectedObject field, so overriding SelectedObject also changes what Value reads
    /// and writes.
    /// </summary>
    public class TemplateUIEditorControl : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UserControl, IHmiUITypeEditorControl, IToolBarButtonDropDown, IAdvancedDropDownHolderSupport
    {
        // Instance variables
        private Container components;

        /// <summary>
        /// Cache filled from typeContext.Instance the first time ObjectInstance is read with this
        /// field null; Start and End reset it.
        /// </summary>
        protected object objectInstance;
        /// <summary>
        /// Raw selected object refreshed by GetSelectedUtahObject;
        /// GetPropertyValueFromSelectedObject reads from it and SetPropertyValueOnSelectedObject
        /// writes to it in the single-object case.
        /// </summary>
        protected object selectedUtahObject;
        /// <summary>
        /// The IHmiObject form of selectedUtahObject, which GetCurrentDevice uses to find the
        /// device proxy.
        /// </summary>
        protected IHmiObject selectedUtahHMIObject;

        public const int LeftMargin = 2;
        public const int RightMargin = 2;
        public const int TopMargin = 0;
        public const int BottomMargin = 0;

        /// <summary>
        /// Text used together with this control's runtime type as the name of the transaction that
        /// SetPropertyValue opens.
        /// </summary>
        public string ModifyProperty;
        /// <summary>
        /// Value passed to Start, which Escape and IAdvancedDropDownHolderSupport.OnCancel write
        /// back through Value.
        /// </summary>
        protected object startPropertyValue;
        protected object selectedObject;
        protected IGlobalSelectionService globalSelectionService;
        protected IHmiDeviceProxy deviceProxy;
        protected IContext context;
        protected ITypeDescriptorContext typeContext;
        protected ICustomizationService customizationService;
        protected IGlobalFocusService globalFocusService;
        /// <summary>
        /// Set by the second constructor or the PropertyName setter; when it is null or empty, the
        /// PropertyName getter fills it from the type context. SetPropertyValue does nothing while
        /// this field is null.
        /// </summary>
        protected string propertyName;
        /// <summary>
        /// Only read by the multi-selection branch of SetPropertyValueOnSelectedObject, where it
        /// names a property of ColorPropertyNamesAttribute whose string value is the property to
        /// set on each selected component.
        /// </summary>
        protected string attributeName;
        protected Image icon;
        protected bool advancedButtonSupport;
        protected bool bResizeSupported;
        /// <summary>
        /// Set to true by OnCancel; nothing in this class sets it back to false.
        /// </summary>
        protected bool advancedButtonSupportCancelPressed;
        protected bool autoHeight;
        /// <summary>
        /// Last value written by SetPropertyValue, copied into toolbarResource so that the toolbar
        /// button keeps it.
        /// </summary>
        protected object propertyValue;
        protected IToolBarButtonResource toolbarResource;
        /// <summary>
        /// Gates AttachProjectLanguageChangedEvent in both directions, so it must be true before
        /// Start for a subscription to be made.
        /// </summary>
        protected bool refreshAfterLanguageChanged;
        /// <summary>
        /// Non-null exactly while ProjectLanguageChanged_Handler is subscribed; the null check on
        /// attach prevents a second subscription.
        /// </summary>
        private IHmiObjectManagerEvents projectLanguageSettingsManagerEvents;

        // Helpfunctions

        public static void CheckRethrowGlobalExceptions(object sender, Exception ex)
        {
            if (ex is OutOfMemoryException)
                throw ex;
            if (ex is StackOverflowException)
                throw ex;

            ErrorService.AddMessage(sender, OutputChannels.Framework, ex);
        }

        // EventHandling

        public event EventHandler ValueChanged;

        // Konstruktoren
        /*
         * Standard :
         * Sets all properties to a machting default value (e.g PropertyTextBox and MultilineTextBox)
         */

        public TemplateUIEditorControl()
        {
            this.context = null;
            this.refreshAfterLanguageChanged = false;

            // InitializeComponent has an empty body here, so the control starts with no child
            // controls.
            InitializeComponent();

            this.BackColor = Colors.DialogBackgroundDefault;
        }

        /*
         * Dervied Class Constructor:
         * Allows to initialize the derived classes
         */

        public TemplateUIEditorControl(IContext MyContext, string myPropertyName)
        {
            this.context = null;

            InitializeComponent();

            this.BackColor = Colors.DialogBackgroundDefault;

            // Propertyname
            this.propertyName = myPropertyName;
        }

        /// <summary>
        /// The language event is detached before base.Dispose, because
        /// AttachProjectLanguageChangedEvent does nothing once IsDisposed is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.AttachProjectLanguageChangedEvent(false);

                if (this.components != null)
                {
                    this.components.Dispose();
                }

                this.Font = null; // Delete font correctly to avoid memory leak
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }

        // Public functions

        public void Start()
        {
        }

        /// <summary>
        /// The cached fields are cleared first, so that ObjectInstance, PropertyDescriptor and the
        /// selection lookups read from the new type context and not from a previous session. The
        /// subscription is made last because it needs the context that was just stored.
        /// </summary>
        public virtual void Start(ITypeDescriptorContext typeContext, IContext context, object value)
        {
            this.objectInstance = null;
            this.selectedObject = null;
            this.selectedUtahObject = null;
            this.selectedUtahHMIObject = null;


            // With the explicit descriptor cleared, the PropertyDescriptor getter falls back to
            // the new type context.
            this.propertyDescriptor = null;
            this.propertyValue = null;

            this.context = context;
            this.typeContext = typeContext;
            this.startPropertyValue = value;

            // Goes through the virtual Value setter, so a derived editor can show the incoming
            // value in its own child controls.
            this.Value = value;

            this.AttachProjectLanguageChangedEvent(true);
        }

        // Public Functions

        /// <summary>
        /// Property descriptor like the PropertyName but as a descriptor for PropertyGrid
        /// </summary>
        protected PropertyDescriptor propertyDescriptor;

        /// <summary>
        /// An explicitly set descriptor takes precedence; otherwise the type context's descriptor
        /// is used, and the result is null when neither is available.
        /// </summary>
        public virtual PropertyDescriptor PropertyDescriptor
        {
            get
            {
                if (this.propertyDescriptor == null)
                {
                    if (this.typeContext != null)
                    {
                        return this.typeContext.PropertyDescriptor;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return this.propertyDescriptor;
                }
            }
            set { this.propertyDescriptor = value; }
        }


        /// <summary>
        /// Default routing to SelectedObject; derived editors may convert between the stored object
        /// and the edited value here.
        /// </summary>
        public virtual object Value
        {
            get
            {
                return this.SelectedObject;
            }
            set
            {
                this.SelectedObject = value;
            }
        }

        public virtual void FocusInternal()
        {
        }

        /// <summary>
        /// The language event is detached before the context is dropped. The lazily cached
        /// globalSelectionService, globalFocusService and customizationService are not cleared and
        /// carry over into the next Start.
        /// </summary>
        public virtual void End()
        {
            this.AttachProjectLanguageChangedEvent(false);

            this.context = null;
            this.typeContext = null;
            this.selectedObject = null;
            this.startPropertyValue = null;
            this.propertyDescriptor = null;
            this.propertyValue = null;
            this.selectedUtahHMIObject = null;
            this.selectedUtahObject = null;
            this.objectInstance = null;
        }

        /// <summary>
        /// For Escape, the start value is written back unless both it and the current selection are
        /// null, in which case there is nothing to restore. For example, after starting with "A"
        /// and typing "B", Value is set back to "A" and the editor then closes. Both keys are still
        /// passed on to base.ProcessDialogKey.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                // value previously stored at initialization time
                if (this.startPropertyValue != null || this.selectedObject != null)
                {
                    // A null start value is written back as well, so Escape after starting with null
                    // discards whatever the user typed.
                    this.Value = this.startPropertyValue;
                }
                this.CloseEditor();
            }
            else if (keyData == Keys.Enter)
            {
                // OK-button with input value must be raised
                this.RaiseValueChangedEvent(this, new EventArgs());
                keyData = Keys.F4; // don't react to it (-> ProcessDialogKey of TemplateUIDropDownControl)
            }

            return base.ProcessDialogKey(keyData);
        }

        public virtual object SelectedObject
        {
            get
            {
                return this.selectedObject;
            }
            set
            {
                this.selectedObject = value;
            }
        }

        /// <summary>
        /// Context reference for the editor control
        /// </summary>
        public IContext Context
        {
            get
            {
                return this.context;
            }
            set
            {
                this.context = value;
            }
        }


        /// <summary>
        /// The service is resolved from the context only while this field is null and a context
        /// exists, so a read made without a context returns null and the lookup is tried again on
        /// the next read. The setter replaces the cached instance.
        /// </summary>
        public IGlobalFocusService GlobalFocusService
        {
            get
            {
                if (this.globalFocusService == null && this.context != null)
                {
                    this.globalFocusService = this.context.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
                }
                return this.globalFocusService;
            }
            set
            {
                this.globalFocusService = value;
            }
        }

        /// <summary>
        /// Returns the first child control when there is one, otherwise the control itself.
        /// </summary>
        public virtual Control BaseControl
        {
            get
            {
                Control ctrl = this;
                if (this.Controls.Count > 0)
                    ctrl = this.Controls[0];
                return ctrl;
            }
        }

        /// <summary>
        /// Returns all child controls in collection order, or a one-element array holding the
        /// control itself when it has no children.
        /// </summary>
        public virtual Control[] BaseControls
        {
            get
            {
                Control[] ctrls = new Control[1];
                ctrls[0] = this;
                if (this.Controls.Count > 0)
                {
                    ctrls = new Control[this.Controls.Count];
                    this.Controls.CopyTo(ctrls, 0);
                }
                return ctrls;
            }
        }

        public bool AdvancedButtonSupportCancelPressed
        {
            get { return this.advancedButtonSupportCancelPressed; }
        }

        public bool AutoHeight
        {
            get
            {
                return this.autoHeight;
            }
            set
            {
                this.autoHeight = value;
            }
        }

        /// <summary>
        /// Property whether or not an auxiliary editor is necessary
        /// </summary>
        /// <remarks>Owerwrite when you need extra editor</remarks>
        public virtual bool RequireAdditionalEditor
        {
            get
            {
                return false;
            }
        }

        protected bool RefreshAfterLanguageChanged
        {
            get { return this.refreshAfterLanguageChanged; }
            set { this.refreshAfterLanguageChanged = value; }
        }

        /// <summary>
        /// Returns true by default; derived editors override it to return false.
        /// </summary>
        public virtual bool NameCanBeOverwrite
        {
            get
            {
                return true;
            }
        }

        // Protected (private) functions

        public object ObjectInstance
        {
            get
            {
                if (this.objectInstance == null && this.typeContext != null)
                {
                    this.objectInstance = this.typeContext.Instance;
                }
                return this.objectInstance;
            }
        }

        /// <summary>
        /// Name of the property to be editied. The type context of the PopUpUITypeEditor holds this information.
        /// </summary>
        /// <remarks>Can be overwritten for internal purposes, e.g. if the class is used as an internal editor, like by PropertyTextBox.</remarks>
        /// 
        public string PropertyName
        {
            // The name found through the type context is cached in the field. Start and End do not
            // reset propertyName, so it is kept for later sessions. SetPropertyValue and
            // SendCommandPropertyValueChanged read the field directly, so a name that is only
            // available from the type context is used there only after this getter has run.
            get
            {
                if (this.propertyName == null || this.propertyName == string.Empty)
                {
                    if (this.typeContext != null)
                    {
                        this.propertyName = this.typeContext.PropertyDescriptor.Name;
                    }
                }
                return this.propertyName;
            }
            set
            {
                this.propertyName = value;
            }
        }

        /// <summary>
        /// Returns true when the service is already cached or was just resolved, and also when
        /// there is no context to ask. Returns false only when the lookup gives null or throws, and
        /// the exception is then logged.
        /// </summary>
        protected bool AttachToGlobalSelectionService()
        {
            if (this.globalSelectionService == null && this.context != null)
            {
                try
                {
                    this.globalSelectionService = this.context.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
                    if (this.globalSelectionService == null)
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Find selected utah object which can be used to create references by address or tag editors
        /// </summary>
        /// <returns></returns>
        protected IHmiObject GetSelectedUtahObject()
        {
            // The result is not checked; the call only ensures that globalSelectionService is
            // filled for the fallback branch below and for the multi-selection case in
            // SetPropertyValueOnSelectedObject.
            AttachToGlobalSelectionService();

            if (this.typeContext != null)
            {
                this.selectedUtahObject = this.typeContext.Instance;

                this.selectedUtahHMIObject = HmiObjectHelper.IHmiObjectFromObject(this.typeContext.Instance, false);
            }
            else if (this.globalSelectionService != null)
            {
                this.selectedUtahObject = this.globalSelectionService.PrimarySelection;
                this.selectedUtahHMIObject = HmiObjectHelper.IHmiObjectFromObject(this.globalSelectionService.PrimarySelection, false);
            }
            else
            {
                this.selectedUtahObject = null;
                this.selectedUtahHMIObject = null;
            }

            return this.selectedUtahHMIObject;
        }

        /// <summary>
        /// Find the HMI device proxy of current context
        /// see SmartEditor.GetCurrentDevice for an example
        /// </summary>
        /// <returns></returns>
        private IHmiDeviceProxy GetCurrentDevice()
        {
            IHmiDeviceProxy ret = null;

            IHmiObject selected = this.GetSelectedUtahObject();
            if (selected != null)
            {
                ret = HmiObjectHelper.IHmiDeviceProxyFromHMIObject(selected);
            }

            return ret;
        }

        /// <summary>
        /// Each read runs the whole selection lookup again and overwrites the cached deviceProxy
        /// field, so the result follows the current selection.
        /// </summary>
        public IHmiDeviceProxy DeviceProxy
        {
            get
            {
                // Try to obtain the device proxy again, if selection has been changed since Control_load
                this.deviceProxy = this.GetCurrentDevice();
                return this.deviceProxy;
            }
        }

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        public void RaiseValueChangedEvent(object sender, EventArgs args)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(sender, args);
            }
        }

        /// <summary>
        /// Close derived window or dialog
        /// </summary>
        protected virtual void CloseEditor()
        {
            if (typeContext != null)
            {
                // PropertyGrid case
                IWindowsFormsEditorService edSvc = typeContext.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                if (edSvc != null)
                {
                    edSvc.CloseDropDown();
                }
            }
            else
            {
                // PopupLayer case
                this.CloseDropDown();
            }
        }

        public ICustomizationService CustomizationService
        {
            get
            {
                if (this.customizationService == null)
                {
                    if (this.context == null)
                    {
                        return null;
                    }
                    this.customizationService = this.context.GetService(typeof(ICustomizationService)) as ICustomizationService;
                }
                return this.customizationService;
            }
        }

        /// <summary>
        /// Callback from framework to inform about the launch of a (tool) button
        /// </summary>
        /// <param name="sender">Button element</param>
        /// <param name="toolbarResource">toolbar resource holding the hidden original property value as an Tag object!</param>
        /// <param name="oldPropertyValue">Property value to be set</param>
        public void ButtonClick(object sender, object toolbarResource, object oldPropertyValue)
        {
            this.SetPropertyValue(oldPropertyValue);
        }

        /// <summary>
        /// Callback from framework to inform about the drop down of a split button
        /// </summary>
        /// <param name="sender">Button element holding the control</param>
        /// <param name="mytoolbarres"> toolbar resource holding the hidden original property value as an Tag object!</param>
        /// <param name="Mycontext">Framework context</param>
        /// 

        public void ShowDropDown(Control sender, object mytoolbarres, IContext Mycontext)
        {
            try
            {
                this.icon = null;
                if (mytoolbarres != null)
                {
                    this.toolbarResource = (mytoolbarres as IToolBarButtonResource);
                    if (this.toolbarResource != null)
                    {
                        this.icon = (Image)this.toolbarResource.Icon;
                    }
                }
                this.PrepareDropDownControlForToolBar(sender, this.icon);
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Encapsulates the original property value, that is stored in the hidden tag data object of a toolbar resource.
        /// </summary>

        public object PropertyValue
        {
            get
            {
                return this.propertyValue;
            }
            set
            {
                this.propertyValue = value;
            }
        }

        /// <summary>
        /// Prepares the drop down control (Toolbar case) for showing it. Creates a property value from the given container
        /// and check the alignment status of the container.
        /// </summary>
        /// <param name="container"></param>
        private void PrepareDropDownControlForToolBar(Control container, Image MytoolBarDropDownImage)
        {
            try
            {
                if (container.Controls.Contains(this))
                {
                    container.Controls.Remove(this);
                }

                container.Controls.Clear();

                object propertyValue = this.GetPropertyValueFromSelectedObject();
                if (propertyValue != null)
                {
                    this.Value = propertyValue;
                }

                container.Controls.Add(this);

                if (container != null)
                {
                    // The container takes the control's current size, and a PopupControlContainer
                    // also uses that size as its minimum form size, so the popup cannot shrink
                    // below the editor.
                    container.Size = this.Size;

                    PopupControlContainer cont = container as PopupControlContainer;
                    if (cont != null)
                    {
                        cont.FormMinimumSize = this.Size;
                    }
                }
            }
            catch (SystemException ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Set an attribute type property
        /// </summary>
        /// <param name="myPropertyValue">Value of the attribute type property</param>
        protected void SetPropertyValue(object myPropertyValue)
        {
            if (this.propertyName != null)
            {
                using (UtahTransaction modifyPropertyTransaction =
                    UtahTransaction.CreateTransaction(
                        new MultiLanguageString(this.ModifyProperty, this.GetType().UnderlyingSystemType),
                        this.context, true))
                {
                    this.SendCommandPropertyValueChanged(myPropertyValue);

                    // set property value
                    this.SetPropertyValueOnSelectedObject(this.propertyName, myPropertyValue);

                    this.ChangeToolButtonImage();

                    this.propertyValue = myPropertyValue;

                    if (this.toolbarResource != null)
                    {
                        this.toolbarResource.PropertyValue = this.propertyValue;
                    }

                    UtahTransaction.FinishUtahTransaction(modifyPropertyTransaction, true);
                }
            }
        }

        /// <summary>
        /// Create and dispatch the property changed command
        /// </summary>
        /// <param name="myPropertyValue"></param>
        private void SendCommandPropertyValueChanged(object myPropertyValue)
        {
            object[] parameters = new object[1];
            parameters[0] = myPropertyValue;

            if ((this.propertyName != null) && (this.propertyName != string.Empty) && (this.context != null))
            {
                // Framework command: before the property value will be set
                ICommandRouter cmdRouter = this.context.GetService(typeof(ICommandRouter)) as ICommandRouter;

                if (cmdRouter != null)
                {
                    cmdRouter.DispatchCommand(this, new CommandArgs(this.propertyName, parameters));
                }
            }
        }

        /// <summary>
        /// Get a value of a property from the context instance
        /// </summary>
        /// <returns>Value of the property</returns>
        protected object GetPropertyValueFromSelectedObject()
        {
            object propertyValue = null;

            if (this.selectedUtahObject != null)
            {
                PropertyDescriptor myTDescriptor2 =
                    TypeDescriptor.GetProperties(this.selectedUtahObject)[this.propertyName];

                if (myTDescriptor2 != null)
                {
                    propertyValue = myTDescriptor2.GetValue(this.selectedUtahObject);
                }
            }
            return propertyValue;
        }

        /// <summary>
        /// Set the value of a property for the instance of the context
        /// </summary>
        /// <param name="mypropertyName">The property to set with the value</param>
        /// <param name="myPropertyValue">The value to set to the property</param>
        protected virtual void SetPropertyValueOnSelectedObject(string mypropertyName, object myPropertyValue)
        {
            try
            {
                bool useProperty = false;
                if (this.globalSelectionService != null && this.globalSelectionService.SelectionCount > 1)
                {
                    // Version 4.0.1.5-2 infos: Helpfull information concerning the attributeName can be found in PR 104117
                    if (this.attributeName != null)
                    {
                        System.Collections.ICollection comps = this.globalSelectionService.GetSelectedComponents();
                        if (comps != null)
                        {
                            foreach (object obj in comps)
                            {
                                ColorPropertyNamesAttribute colorPropertyNamesAttribute = (ColorPropertyNamesAttribute)Attribute.GetCustomAttribute(obj.GetType(), typeof(ColorPropertyNamesAttribute));

                                if (colorPropertyNamesAttribute != null)
                                {
                                    PropertyDescriptor thisPropertyDescriptor = TypeDescriptor.GetProperties(colorPropertyNamesAttribute)[this.attributeName];
                                    if (thisPropertyDescriptor != null)
                                    {
                                        // jump to the attributeName read from the attribute, e.g. "ColorName"
                                        string uniquePropertyName = (string)thisPropertyDescriptor.GetValue(colorPropertyNamesAttribute);
                                        if (uniquePropertyName != null)
                                        {
                                            thisPropertyDescriptor = TypeDescriptor.GetProperties(obj)[uniquePropertyName];
                                            if (thisPropertyDescriptor != null)
                                            {
                                                thisPropertyDescriptor.SetValue(obj, myPropertyValue);
                                            }
                                        }
                                    }
                                }

                            }
                            useProperty = true;
                        }
                    }
                }

                if (!useProperty)
                {
                    if (this.selectedUtahObject != null)
                    {
                        PropertyDescriptor myTDescriptor
                            = TypeDescriptor.GetProperties(this.selectedUtahObject)[this.propertyName];
                        if (myTDescriptor != null)
                        {
                            myTDescriptor.SetValue(this.selectedUtahObject, myPropertyValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        /// <summary>
        /// Change the image shown directly at the button of the button bar where the control originally appeared
        /// </summary>
        protected virtual void ChangeToolButtonImage()
        {
        }

        /// <summary>
        /// Icon to be shown in the drop down
        /// </summary>
        public Image Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                this.icon = value;
                if (this.toolbarResource != null)
                {
                    this.toolbarResource.Icon = this.icon;
                }
            }
        }

        /// <summary>
        /// Close the drop down control hold by some surrounding container
        /// </summary>
        protected virtual void CloseDropDown()
        {
            PopupControlContainer ctrl = this.Parent as PopupControlContainer;
            if (ctrl != null)
            {
                if (this.selectedObject != null)
                {
                    this.SetPropertyValue(this.selectedObject);
                }

                ctrl.HidePopup();
                // Dispose(false) skips the managed cleanup in Dispose, so the language event
                // subscription is released explicitly here; components are released by End or a
                // later Dispose(true).
                this.AttachProjectLanguageChangedEvent(false);
                this.Dispose(false);
            }
            else
            {
                if (this.Parent != null)
                {
                    Form ctrl2 = this.Parent as Form;
                    if (ctrl2 != null)
                    {
                        ctrl2.Close();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only hides the popup: unlike CloseDropDown, it neither commits the value nor disposes
        /// the control.
        /// </summary>
        public virtual void HideToolBarPopupDialog()
        {
            PopupControlContainer popupCtrlCont = this.Parent as PopupControlContainer;
            if (popupCtrlCont != null)
            {
                popupCtrlCont.HidePopup();
            }
        }

        #region IAdvancedDropDownHolderSupport Members

        /// <summary>
        /// Raises ValueChanged the same way Enter does in ProcessDialogKey.
        /// </summary>
        void IAdvancedDropDownHolderSupport.OnOK()
        {
            this.RaiseValueChangedEvent(this, new EventArgs());
        }

        /// <summary>
        /// Unlike Escape, the start value is restored even when both it and the selection are null,
        /// and the editor is not closed here.
        /// </summary>
        void IAdvancedDropDownHolderSupport.OnCancel()
        {
            this.advancedButtonSupportCancelPressed = true;

            // As with Escape, a null start value is restored here as well.
            this.Value = this.startPropertyValue;
        }

        /// <summary>
        /// Reads advancedButtonSupport, which stays false unless a derived class sets it.
        /// </summary>
        bool IAdvancedDropDownHolderSupport.ButtonSupport
        {
            get
            {
                return this.advancedButtonSupport;
            }
        }

        bool IAdvancedDropDownHolderSupport.SupportUserResize
        {
            get { return this.bResizeSupported; }
        }

        /// <summary>
        /// Both size limits come from the virtual hooks below, so derived editors change them by
        /// overriding those hooks.
        /// </summary>
        System.Drawing.Size IAdvancedDropDownHolderSupport.MinSize
        {
            get
            {
                return this.OnGetMinimumEditorSize();
            }
        }

        System.Drawing.Size IAdvancedDropDownHolderSupport.MaxSize
        {
            get
            {
                return this.OnGetMaximumEditorSize();
            }
        }

        #endregion

        /// <summary>
        /// The default minimum size is 200 by 80 pixels.
        /// </summary>
        protected virtual Size OnGetMinimumEditorSize()
        {
            return new Size(200, 80);
        }

        protected virtual Size OnGetMaximumEditorSize()
        {
            return new Size(100, 40);
        }

        /// <summary>
        /// Same as the two-argument overload with an empty suffix.
        /// </summary>
        protected string CreateAutotestInfo(string prefix)
        {
            return CreateAutotestInfo(prefix, string.Empty);
        }

        /// <summary>
        /// With a type context, the result is prefix, then property name and suffix, then "?" and
        /// the instance's HMI type name or CLR type name. For example, prefix "P_", property
        /// "Text", an empty suffix and a non-HMI TextBox instance give "P_Text?TextBox". Without a
        /// type context, only the explicit descriptor's name is used and no type part is added, and
        /// the result is just the prefix when nothing is known.
        /// </summary>
        protected virtual string CreateAutotestInfo(string prefix, string suffix)
        {
            string buffer = string.Empty;

            if (this.typeContext != null)
            {
                if (typeContext.PropertyDescriptor != null)
                {
                    buffer += typeContext.PropertyDescriptor.Name + suffix;
                }

                if (typeContext.Instance != null)
                {
                    buffer += "?";
                    if (typeContext.Instance is IHmiObject)
                    {
                        buffer += ((IHmiObject)typeContext.Instance).HmiType.Name;
                    }
                    else
                    {
                        buffer += typeContext.Instance.GetType().Name;
                    }
                }

            }
            else
            {
                if (this.propertyDescriptor != null)
                {
                    if (this.propertyDescriptor.Name != null)
                    {
                        buffer += this.propertyDescriptor.Name + suffix;
                    }
                }
            }

            return prefix + buffer;
        }

        /// <summary>
        /// Does nothing once the control is disposed or while refreshAfterLanguageChanged is false,
        /// including on detach, so the flag must stay true for as long as a subscription exists.
        /// Attaching requires a context whose IManagerHost returns an IHmiObjectManagerEvents for
        /// the project language settings key.
        /// </summary>
        protected void AttachProjectLanguageChangedEvent(bool bAttach)
        {
            if ((IsDisposed == false) && (this.refreshAfterLanguageChanged == true))
            {
                if (bAttach)
                {
                    if (this.projectLanguageSettingsManagerEvents == null && this.Context != null)
                    {
                        // Get the global manager list, search the project language settings manager
                        IManagerHost mgrHost = this.Context.GetService(typeof(IManagerHost)) as IManagerHost;
                        if (mgrHost != null)
                        {
                            this.projectLanguageSettingsManagerEvents = mgrHost[".Text.HmiProjectLanguageSettings"] as IHmiObjectManagerEvents;
                            if (this.projectLanguageSettingsManagerEvents != null)
                            {
                                this.projectLanguageSettingsManagerEvents.ObjectChangedEvent += new ObjectChangedEventHandler(this.ProjectLanguageChanged_Handler);
                                // Done , found, attached
                                return;
                            }
                        }
                    }
                }
                else // detach
                {
                    if (this.projectLanguageSettingsManagerEvents != null)
                    {
                        // Removing a newly created delegate works because delegates compare equal
                        // when they have the same target and method.
                        this.projectLanguageSettingsManagerEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(this.ProjectLanguageChanged_Handler);
                        // done, detached
                        this.projectLanguageSettingsManagerEvents = null;
                    }
                }
            }
        }

        /// <summary>
        /// Executed as we get notifications for the editing language changes
        /// Refreshes the value shown in the control
        /// </summary>
        protected virtual void ProjectLanguageChanged_Handler(object sender, ObjectChangedEventArgs e)
        {
            if ("EditingLanguageName" == e.PropertyName)
            {
                this.Value = this.Value;
            }

        }
    }
}
