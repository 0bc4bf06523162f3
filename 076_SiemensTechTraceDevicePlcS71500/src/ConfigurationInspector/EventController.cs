/*
 * Shows a warning panel on the events page when technology object events are included in the trace
 * but the PLC program holds no servo organisation block. ControlInfoProvider must be called with
 * the layout control first: it scans the program blocks folder, subscribes to the
 * IncludeTechnologyObjectEvents property and builds the warning icon and label. After that,
 * property changes and the create, delete, link and attribute notifications subscribed in the
 * constructor update two flags, m_IncludeTechnologyObjectEvents and m_McServoExists. SetVisibility
 * then shows the control only when the first flag is true and the second is false. Dispose
 * releases the container and control and removes the notification handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.DataBinding.Build;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls.MultiCellControl.Cells;
using Siemens.Automation.UI.Controls.PropertyViewControl;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.Bridge;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.TechTrace.Device.Plc.CultureInvariant;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Shared;
using Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector.GridSupports;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Common.ObjectFrame.NotificationService;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Resources = Siemens.TechTrace.Device.Plc.CultureVariant.Resources;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    /// <summary>
    /// Controller for the Event layout.
    /// </summary>
    internal sealed class EventController : IDisposable
    {
        /// <summary>
        /// Supplies the device core object whose program is scanned for servo blocks.
        /// </summary>
        private readonly Configuration.IBaseConfigurationContainer m_ConfigurationContainer;
        private readonly IPropertyContainer m_PropertyContainer;
        private readonly ICoreObjectHelper m_CoreObjectHelper;
        /// <summary>
        /// Used only in online mode, to map the offline device object to its online counterpart
        /// before scanning.
        /// </summary>
        private readonly IOnlineService m_OnlineService;
        private readonly IPropertyHelper m_PropertyHelper;
        private readonly IAttributeSetHelper m_AttributeSetHelper;
        /// <summary>
        /// True when the working context scope is OnlineProject; it decides whether the online or
        /// the offline program is scanned.
        /// </summary>
        private readonly bool m_IsOnline;
        /// <summary>
        /// Source of organisation block changes; its four events are subscribed in the constructor
        /// and removed in Dispose.
        /// </summary>
        private readonly ICoreNotifications m_OrganisationBlockNotifications;

        /// <summary>
        /// Adapter of the IncludeTechnologyObjectEvents property, obtained in ControlInfoProvider;
        /// it can be null, in which case the flag is read as false.
        /// </summary>
        private IPropertyAdapter m_IncludeTechnologyObjectEventsPa;
        /// <summary>
        /// Set in ControlInfoProvider and null until then, so SetVisibility does nothing before a
        /// control is attached.
        /// </summary>
        private CustomLayoutUserControl m_Control;

        /// <summary>
        /// Cached scan result; it is rescanned on deletions and changes and when events are
        /// switched on, and set directly to true when a servo block is created.
        /// </summary>
        private bool m_McServoExists;
        private bool m_IncludeTechnologyObjectEvents;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventController" /> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public EventController(IServiceProvider serviceProvider)
        {
            ExceptionHelper.ThrowIfNull(serviceProvider, "serviceProvider");
            m_ConfigurationContainer = BusinessLogicHelper.GetService<Configuration.IBaseConfigurationContainer>(serviceProvider);
            m_PropertyContainer = BusinessLogicHelper.GetService<IPropertyContainer>(serviceProvider);
            m_CoreObjectHelper = CoreObjectHelper.Instance;
            m_PropertyHelper = PropertyHelper.Instance;
            m_AttributeSetHelper = AttributeSetHelper.Instance;
            var workingContext = BusinessLogicHelper.GetService<IWorkingContext>(serviceProvider);
            // The online scope is decided once here and is not re-evaluated later.
            m_IsOnline = workingContext.Scope == "OnlineProject";

            // The online tree service is loaded in both modes, though it is only queried when
            // m_IsOnline is true.
            var onlineDlc = BusinessLogicHelper.LoadDlc<IDlc>(workingContext.DlcManager,
                                DlcServiceId.OnlineTreeService, false);
            m_OnlineService = BusinessLogicHelper.GetService<IOnlineService>(onlineDlc);

            m_OrganisationBlockNotifications = BusinessLogicHelper.LoadDlc<ICoreNotifications>(workingContext.DlcManager,
                "Siemens.TechTrace.Device.Plc.Common.OrganisationBlockNotifications", false);
            // These handlers can fire before any control exists, but each first checks
            // m_IncludeTechnologyObjectEvents, which stays false until ControlInfoProvider reads
            // the property.
            m_OrganisationBlockNotifications.ObjectDeleted += OnOrganisationBlockNotificationsOnObjectDeleted;
            m_OrganisationBlockNotifications.ObjectCreated += OnOrganisationBlockNotificationsOnObjectCreated;
            // Link and attribute changes share one handler, which rescans the program rather than
            // assuming the result.
            m_OrganisationBlockNotifications.ObjectLinkChanged += OnOrganisationBlockNotificationsOnObjectChanged;
            m_OrganisationBlockNotifications.ObjectAttributeChanged += OnOrganisationBlockNotificationsOnObjectChanged;
        }

        /// <summary>
        /// Builds the control
        /// </summary>
        /// <param name="control">The control which should be build.</param>
        public void ControlInfoProvider(Control control)
        {
            // Any control other than CustomLayoutUserControl is ignored and leaves the controller
            // without a control.
            if (!(control is CustomLayoutUserControl childControl))
            {
                return;
            }

            // The scan runs before the property is read, so the flag is ready when SetVisibility
            // first runs.
            CheckIfMcServoExists();

            // Registers OnPropertyChanged and returns the adapter through the out parameter;
            // ControlDisposed detaches it again.
            m_PropertyHelper.AttachPropertyChangedEvent(m_PropertyContainer, "IncludeTechnologyObjectEvents", OnPropertyChanged, out m_IncludeTechnologyObjectEventsPa);
            // A null adapter or null value counts as events not included, which hides the warning.
            m_IncludeTechnologyObjectEvents = (bool?)m_IncludeTechnologyObjectEventsPa?.PropertyValue ?? false;

            m_Control = childControl;
            m_Control.AutoSize = true;
            // Hooked so that the property handler is detached when the host disposes the control.
            m_Control.Disposed += ControlDisposed;

            CreateAndAddControls();
            // Example: property true and no servo block found gives Visible = true; either a servo
            // block or a false property hides the panel.
            SetVisibility();
        }

        /// <summary>
        /// Disposes all objects which are not disposed yet.
        /// </summary>
        public void Dispose()
        {
            // The container obtained from the service provider is disposed here together with the
            // control.
            m_ConfigurationContainer?.Dispose();
            if (m_Control != null)
            {
                m_Control.Dispose();
                m_Control.Disposed -= ControlDisposed;
            }

            // The handlers are removed even if ControlInfoProvider never ran, since they were
            // added in the constructor.
            m_OrganisationBlockNotifications.ObjectDeleted -= OnOrganisationBlockNotificationsOnObjectDeleted;
            m_OrganisationBlockNotifications.ObjectCreated -= OnOrganisationBlockNotificationsOnObjectCreated;
            m_OrganisationBlockNotifications.ObjectLinkChanged -= OnOrganisationBlockNotificationsOnObjectChanged;
            m_OrganisationBlockNotifications.ObjectAttributeChanged -= OnOrganisationBlockNotificationsOnObjectChanged;
        }

        /// <summary>
        /// Detaches the event method for ProperyValueChanged-Event.
        /// </summary>
        private void ControlDisposed(object sender, EventArgs e)
        {
            // Detaching the property handler stops a disposed control from receiving visibility
            // updates.
            m_PropertyHelper.DetachPropertyChangedEvent(m_IncludeTechnologyObjectEventsPa, OnPropertyChanged);
            m_Control.Disposed -= ControlDisposed;
        }

        /// <summary>
        /// Checks if Mc Servo exists in program.
        /// </summary>
        private void CheckIfMcServoExists()
        {
            // In online mode the online object for the device is looked up first; in either mode
            // the program blocks folder is taken from the resulting object.
            var programBlocksFolder = (m_IsOnline
                                      ? m_OnlineService.FindOnlineObject(m_ConfigurationContainer.DeviceCoreObject)
                                      : m_ConfigurationContainer.DeviceCoreObject).GetProgramBlocksFolder();

            // Without a program blocks folder no servo block can exist, so the flag is cleared.
            if (programBlocksFolder == null)
            {
                m_McServoExists = false;
                return;
            }

            // AggregatedElements are the folder's direct children; subfolders are handled by the
            // recursion in McServoExists.
            var aggregatedElements = programBlocksFolder.GetLinkedObjects(FolderData.AggregatedElements);
            m_McServoExists = McServoExists(aggregatedElements);
        }

        /// <summary>
        /// Checks recursively if programe block folder has technology object Mc Servo.
        /// </summary>
        /// <param name="collection">Aggregated elements of programe blocks folder.</param>
        /// <returns>True if Mc Servo exists otherwise false.</returns>
        private bool McServoExists(ICoreObjectCollection collection)
        {
            // Depth-first search over the folder tree that stops at the first match; an empty
            // collection yields false.
            foreach (ICoreObject coreObject in collection)
            {
                // An object counts as a servo block when its subtype starts with OB.SMC.Servo.,
                // the same test the notification handlers use.
                if (IsRelevantObjectChanged(coreObject))
                {
                    return true;
                }

                // Only folders are descended into, so a servo block two folders deep is found
                // after two recursive calls.
                if (m_CoreObjectHelper.IsFolder(coreObject) &&
                    McServoExists(coreObject.GetLinkedObjects(FolderData.AggregatedElements)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the control with a warning note for missing technology objects.
        /// </summary>
        private void CreateAndAddControls()
        {
            // The panel fills the custom control and wraps, so the icon and label sit left to
            // right and break to a new line when the width is too small.
            var flowPanel = new FlowLayoutPanel
                            {
                                AccessibleName = "FlowPanel", AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink,
                                FlowDirection = FlowDirection.LeftToRight, Margin = Padding.Empty, WrapContents = true,
                                Dock = DockStyle.Fill,
                            };

            var noTechnologyObjectWarningIcon = new StatusIconControl
                                                {
                                                    Image = DeviceIconsProvider.ICO_Warning.ToBitmap(),
                                                    AccessibleName = "NoTOWarningIcon",
                                                };

            // The text comes from the culture variant resource key
            // Property_Configuration_Events_NoTOWarning.
            var noTechnologyObjectWarningLabel = new Siemens.Automation.UI.Controls.Label
                                                 {
                                                     MultiLanguageText =
                                                         new MultiLanguageString(
                                                                 "Property_Configuration_Events_NoTOWarning", typeof(Resources))
                                                             .ToString(),
                                                     AccessibleName = "NoTOWarningLabel",
                                                     TextAlign = ContentAlignment.TopLeft, AutoSize = true,
                                                 };
            // The label is fixed at its preferred size so it takes the full size of its text
            // inside the flow panel.
            noTechnologyObjectWarningLabel.Width = noTechnologyObjectWarningLabel.PreferredWidth;
            noTechnologyObjectWarningLabel.Height = noTechnologyObjectWarningLabel.PreferredHeight;

            DpiAwarenessHelper.AddControl(flowPanel, noTechnologyObjectWarningIcon);
            DpiAwarenessHelper.AddControl(flowPanel, noTechnologyObjectWarningLabel);
            // The panel is added to the custom control last, once it already holds both children.
            DpiAwarenessHelper.AddControl(m_Control, flowPanel);
        }

        /// <summary>
        /// Event handler if something has been deleted in program.
        /// </summary>
        private void OnOrganisationBlockNotificationsOnObjectDeleted(object sender
                                                                    , CoreNotificationsObjectChangedEventArgs args)
        {
            // Deletions are ignored while technology object events are excluded; the scan is then
            // done when the property turns on.
            if (m_IncludeTechnologyObjectEvents && IsRelevantObjectChanged(args.ChangedCoreObject))
            {
                // Another servo block may still exist, so the program is scanned again.
                CheckIfMcServoExists();
                SetVisibility();
            }
        }

        /// <summary>
        /// Event handler if something has been created in program.
        /// </summary>
        private void OnOrganisationBlockNotificationsOnObjectCreated(object sender
                                                                    , CoreNotificationsObjectChangedEventArgs args)
        {
            if (m_IncludeTechnologyObjectEvents && IsRelevantObjectChanged(args.ChangedCoreObject))
            {
                // A created servo block is enough to know one exists, so no rescan is needed here.
                m_McServoExists = true;
                SetVisibility();
            }
        }

        /// <summary>
        /// Event handler if something has been changed in program.
        /// </summary>
        private void OnOrganisationBlockNotificationsOnObjectChanged(object sender,
            CoreNotificationsObjectChangedEventArgs args)
        {
            // Uses the same filter as the other handlers, so only a change to a servo block
            // triggers a rescan.
            if (m_IncludeTechnologyObjectEvents && IsRelevantObjectChanged(args.ChangedCoreObject))
            {
                CheckIfMcServoExists();
                SetVisibility();
            }
        }

        /// <summary>
        /// Checks if changed core object is relevant.
        /// </summary>
        /// <param name="coreObject">Changed core object.</param>
        /// <returns>True if relevant otherwise false.</returns>
        private bool IsRelevantObjectChanged(ICoreObject coreObject)
        {
            // Reads the core attribute set of the object; string.StartsWith(string) compares
            // case-sensitively using the current culture.
            return m_AttributeSetHelper.GetAttributeSet<ICoreAttributes>(coreObject).Subtype
                                       .StartsWith("OB.SMC.Servo.");
        }

        /// <summary>
        /// Event Handler for PropertyContainer Property IncludeTechnologyObjectEvents.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="propertyAdapterUpdateEventArgs">Arguments about which property was changed.</param>
        private void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs propertyAdapterUpdateEventArgs)
        {
            // The value is re-read from the adapter rather than from the event arguments; a null
            // value turns the warning off.
            m_IncludeTechnologyObjectEvents = (bool?)m_IncludeTechnologyObjectEventsPa?.PropertyValue ?? false;
            if (m_IncludeTechnologyObjectEvents)
            {
                // No scan runs when the property is switched off, because the warning is hidden
                // regardless of the servo flag.
                CheckIfMcServoExists();
            }

            SetVisibility();
        }

        /// <summary>
        /// Sets the visibility of control.
        /// </summary>
        private void SetVisibility()
        {
            // Guards the notification calls that arrive before ControlInfoProvider attached a
            // control, or after it received a non-matching control.
            if (m_Control != null)
            {
                m_Control.Visible = m_IncludeTechnologyObjectEvents && !m_McServoExists;
            }
        }
    }
}
