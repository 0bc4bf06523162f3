/*
 * Hosts a property view inside a dockable frame and keeps it in step with the global selection.
 * The constructor builds a local service container, which GetService asks before the outer
 * provider. It then creates the view and subscribes to frame, selection, language, culture and
 * device events. Most of these events restart one short delay timer. Its tick reads the global
 * selection into the shared SelectionHolder, pushes that to the view, moves the rename/delete
 * subscription to the new object and refreshes the frame caption. Dispose detaches everything and
 * releases the timer and view, while Close only detaches the framework events.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Framework;

/// <summary>
/// This class contains the base implementation for a snapin control.
/// Therefore this contorl is the replacement for the HmiControl class
/// and hosted within the Utah framwork.
/// </summary>
public class PropertyControl : IView, IServiceProvider, ICommandTarget, IFocusControlCommandTarget{
    #region Members
    #region Constants
    /// <summary>
    /// Logged at INFO level whenever a timer tick skips its update because a progress dialog is the
    /// active form.
    /// </summary>
    private const string UpdateTimerProgressDialogMessage
      = "Suppressing UpdateTimer-Tick due to an open progress dialog!";
    /// <summary>
    /// Given to the delay timer's Interval; every triggering event stops and restarts the timer, so
    /// a burst of closely spaced events ends in a single update.
    /// </summary>
    private const int SelectionChangeDelay = 100;
    #endregion

    private PropertyView propertyView = null;
    /// <summary>
    /// Services this control offers itself; GetService queries this container before the outer
    /// provider.
    /// </summary>
    protected System.ComponentModel.Design.ServiceContainer serviceContainer = null;
    /// <summary>
    /// Outer provider passed in by the host; used as the service fallback and as the target for
    /// commands this control does not handle.
    /// </summary>
    private IServiceProvider serviceProvider = null;
    private IDockableFrame viewFrame = null;

    /// <summary>
    /// Kept so that detaching unsubscribes from the same instance it subscribed to, and so
    /// UpdateSelection can read the primary and component selection; while null, updates clear the
    /// selection.
    /// </summary>
    private IGlobalSelectionService? globalSelectionService = null;  // GlobalSelectionService
    /// <summary>
    /// Shared by the timer path and the device, theme, culture and rename handlers; each of them
    /// reads or resets this one holder instead of creating its own.
    /// </summary>
    protected SelectionHolder selectionHolder = new(null, null);  // Object to contain property object and selected Componennt object (if any)

    private UtahTimer? updateSelectionDelay = null;  // Delay timer for UpdateSelection() on selections changed
    /// <summary>
    /// Re-entrancy guard: while an update is pushing a selection into the view, a nested
    /// UpdateSelection call (for example from a delete or rename handler) returns at once.
    /// </summary>
    private bool bUpdatingPropertyView = false;
    private bool bIsDisposed = false;
    /// <summary>
    /// Current subscription state; AttachFrameworkEvents compares against it, so attaching or
    /// detaching twice in a row has no effect.
    /// </summary>
    private bool bIsAttachedToEvents = false;
    /// <summary>
    /// Source of language-settings change notifications; non-null only while subscribed, which
    /// prevents stacking handlers when attach is retried.
    /// </summary>
    private IHmiObjectManagerEvents? ifLanguageSettingsManagerEvents = null;
    /// <summary>
    /// Event source of the currently selected object; it is replaced on every selection change, so
    /// at most one object's rename/delete events are watched.
    /// </summary>
    private IHmiObjectEvents? saveHMIObjectEvent = null;
    #endregion

    #region Constructors and Destructor


    public PropertyControl()
      : this(null, null) { }

    public PropertyControl(IServiceProvider? svcProvider)
      : this(svcProvider, null) { }

    /// <summary>
    /// The order matters: the timer and services exist before the view, and the view exists before
    /// events are attached, because the handlers and the attach methods use all of them. Without a
    /// frame, no frame events are wired and selection events are ignored.
    /// </summary>
    public PropertyControl(IServiceProvider? svcProvider, IDockableFrame? viewFrame) {
      updateSelectionDelay = new UtahTimer();
      updateSelectionDelay.Interval = SelectionChangeDelay;
      updateSelectionDelay.Tick += UpdateSelectionDelayTimer_Tick;

      serviceContainer = new System.ComponentModel.Design.ServiceContainer();
      serviceProvider = svcProvider;
      if (viewFrame != null) {
        this.viewFrame = viewFrame;
        serviceContainer.AddService(typeof(IDockableFrame), this.viewFrame);
      }
      serviceContainer.AddService(typeof(IFocusControlCommandTarget), this);
      serviceContainer.AddService(typeof(ICommandTarget), this);

      propertyView = new PropertyView(this);
      AttachFrameworkEvents(true);
    }

    /// <summary>
    /// The finalizer passes false, and Dispose(bool) does its cleanup only when called with true,
    /// so finalization releases nothing.
    /// </summary>
    ~PropertyControl() => Dispose(false);

    #endregion

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs its cleanup once; bIsDisposed makes later calls no-ops. Events are detached first so no
    /// handler fires while the timer and view are being torn down.
    /// </summary>
    protected virtual void Dispose(bool bIsDisposing) {
      if (bIsDisposing && !bIsDisposed) {
        bIsDisposed = true;
        AttachFrameworkEvents(false);
        // A null argument only removes the current object's rename/delete handlers.
        AttachObjectRenamedAndDeletedEvent(null);
        if (updateSelectionDelay != null) {
          updateSelectionDelay.Enabled = false;
          // A new delegate for the same instance method compares equal to the subscribed one, so
          // this removes the original handler.
          updateSelectionDelay.Tick -= new EventHandler(UpdateSelectionDelayTimer_Tick);
          updateSelectionDelay.Dispose();
          updateSelectionDelay = null;
        }
        if (propertyView != null) {
          propertyView.Dispose();
          propertyView = null;
        }
      }
    }

    #region IView methods
    bool IView.CanClose() {
      return true;
    }

    /// <summary>
    /// Only unsubscribes; the view and the timer stay alive until Dispose.
    /// </summary>
    bool IView.Close() {
      AttachFrameworkEvents(false);
      return true;
    }

    Control IView.Control => propertyView;

    /// <summary>
    /// Resolved through GetService, so a snap-in registered locally wins over one from the outer
    /// provider.
    /// </summary>
    ISnapIn? IView.SnapIn => GetService(typeof(ISnapIn)) as ISnapIn;

    IServiceProvider IView.ServiceProvider => this;
    #endregion IView methods

    #region IFocusControlCommandTarget Interface
    Control IFocusControlCommandTarget.StopRoutingControl => ((IView)this).Control;
    #endregion

    #region ICommandTarget
    /// <summary>
    /// Clipboard and select-all commands are swallowed: the action IDs report handled without doing
    /// anything, and the UpdateCommandUI queries disable the sender's resource. Every other ID is
    /// forwarded. Forwarding asks the outer provider directly, not GetService, whose local
    /// container would return this control and loop back here.
    /// </summary>
    bool ICommandTarget.OnCommand(object? sender, CommandArgs commandArgs) {
      bool handled = false;
      switch (commandArgs.CommandID) {
      // handled commands
      case "Edit.Delete":
      case "Edit.Cut":
      case "Edit.Copy":
      case "Edit.Paste":
      case "Edit.SelectAll":
        handled = true;
        break;


      // disable UI commands, that are handled
      case "Edit.Delete.UpdateCommandUI":
      case "Edit.Cut.UpdateCommandUI":
      case "Edit.Copy.UpdateCommandUI":
      case "Edit.Paste.UpdateCommandUI":
      case "Edit.SelectAll.UpdateCommandUI":
        // A sender that is not an IResource is still reported as handled, so the query never
        // reaches another target.
        if (sender is IResource uiResource) uiResource.Enabled = false;
        handled = true;
        break;

      // other commands
      default:
        ICommandTarget? cmdTarget = null;
        if (serviceProvider != null) {
          cmdTarget = serviceProvider.GetService(typeof(ICommandTarget)) as ICommandTarget;
        }
        if (cmdTarget != null) {
          // With no outer command target, unknown commands return false.
          handled = cmdTarget.OnCommand(sender, commandArgs);

        }
        break;
      }
      return handled;
    }
    #endregion

    /// <summary>
    /// Example: ICommandTarget and IFocusControlCommandTarget resolve to this control from the
    /// container; anything not registered locally, such as the event manager, comes from the outer
    /// provider or is null.
    /// </summary>
    public virtual object? GetService(Type serviceType) {
      object? obj = null;
      if (serviceContainer != null) {
        obj = serviceContainer.GetService(serviceType);
      }
      if (obj == null && serviceProvider != null) {
        obj = serviceProvider.GetService(serviceType);
      }
      return obj;
    }

    /// <summary>
    /// This method returns the Caption to display in the Property Frame (window title and tab caption)
    /// </summary>
    /// <param name="selectedObject">The selected object or null.</param>
    /// <returns></returns>
    internal static string GetPropertyViewCaption(object? selectedObject) {
      // Produces "Name (Type)" when both parts are non-empty and "Name" when only the name is;
      // with a type but no name, it falls through to the default caption. Example: name "Screen_1"
      // and type "Screen" give "Screen_1 (Screen)".
      String? selObjName = null;
      String? selObjType = null;
      string? selObjCaption = null;
      if (selectedObject != null) {
        try {
          selObjName = HmiObjectHelper.GetDisplayNameFromObject(selectedObject);
        }
        catch (Exception ex) {
          // A failing name lookup counts as no name; CheckRethrowGlobalExceptions decides whether
          // the exception propagates instead.
          selObjName = null;
          PropertySnapIn.CheckRethrowGlobalExceptions(System.Reflection.Assembly.GetExecutingAssembly(), ex);
        }

        try {
          // The display type is resolved against the main project context of the running
          // application.
          selObjType = HmiObjectHelper.GetDisplayTypeFromObject(selectedObject, UtahApplication.MainProjectContext);
        }
        catch (Exception ex) {
          selObjType = null;
          PropertySnapIn.CheckRethrowGlobalExceptions(System.Reflection.Assembly.GetExecutingAssembly(), ex);
        }

        if ((selObjName != null) && (String.Empty != selObjName)) {
          if ((selObjType != null) && (String.Empty != selObjType)) {
            selObjCaption = selObjName + " (" + selObjType + ")";
          }
          else {
            selObjCaption = selObjName;
          }
        }
      }

      // Falls back to the localized frame caption resource; if that also fails, the result is an
      // empty string, so callers never receive null.
      if ((selObjCaption == null) || (selObjCaption == String.Empty)) {
        // use default frame caption
        selObjCaption = String.Empty;
        MultiLanguageString frameCaption = new("PropertyFrame.Caption", typeof(PropertySnapIn));
        if (frameCaption != null) {
          try {
            selObjCaption = frameCaption.ToString();
          }
          catch (Exception ex) {
            selObjCaption = String.Empty;
            PropertySnapIn.CheckRethrowGlobalExceptions(System.Reflection.Assembly.GetExecutingAssembly(), ex);
          }
        }
        if (selObjCaption == null) {
          selObjCaption = String.Empty;
        }
      }
      return selObjCaption;
    }

    #region EventHandling
    #region Attach Events

    /// <summary>
    /// Acts only when the requested state differs from the current one. The event-manager
    /// subscriptions are made only if that service can be resolved at the time of the call.
    /// </summary>
    private void AttachFrameworkEvents(bool bAttach) {
      if (bAttach != bIsAttachedToEvents) {
        bIsAttachedToEvents = bAttach;

        AttachFrameVisibleChangedEvent(bAttach);
        AttachSelectionChangedEvent(bAttach);

        AttachInputLanguageChangedEvent(bAttach);

        // Initialize EventManager
        if (GetService(typeof(IEventManager)) is IEventManager eventManager) {
          AttachViewSelectedEvent(eventManager, bAttach);
          AttachCultureChangedEvent(eventManager, bAttach);
          AttachDeviceTypeChangedEvent(eventManager, bAttach);
          AttachDeviceThemeChangedEvent(eventManager, bAttach);
        }
      }
    }

    /// <summary>
    /// On attach, the resolved service is stored so the later detach removes the handler from that
    /// same instance.
    /// </summary>
    private void AttachSelectionChangedEvent(bool bAttach) {
      if (bAttach) {
        // Attach to GlobalSelectionService, to get notified on a new selection
        globalSelectionService = GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
        if (globalSelectionService != null) {
          globalSelectionService.SelectionChanged += new EventHandler(SelectionChanged_Handler);
        }
      }
      else {
        if (globalSelectionService != null) {
          globalSelectionService.SelectionChanged -= new EventHandler(SelectionChanged_Handler);
          globalSelectionService = null;
        }
      }
    }

    /// <summary>
    /// The frame must also implement IControl, because VisibleChanged and DockChanged are reached
    /// through that cast. Detaching removes the handlers in reverse order of attaching.
    /// </summary>
    private void AttachFrameVisibleChangedEvent(bool bAttach) {
      if (viewFrame != null) {
        if (bAttach) {
          // connect to view frame events
          (viewFrame as IControl)!.VisibleChanged += new EventHandler(ViewFrameVisibleChanged_Handler);
          (viewFrame as IControl)!.DockChanged += new EventHandler(ViewFrameDockChanged_Handler);
          viewFrame.UserVisibleChanged += new UserVisibleChangedEventHandler(ViewFrameUserVisibleChanged_Handler);
        }
        else {
          viewFrame.UserVisibleChanged -= new UserVisibleChangedEventHandler(ViewFrameUserVisibleChanged_Handler);
          (viewFrame as IControl)!.DockChanged -= new EventHandler(ViewFrameDockChanged_Handler);
          (viewFrame as IControl)!.VisibleChanged -= new EventHandler(ViewFrameVisibleChanged_Handler);
        }
      }
    }

    private void AttachViewSelectedEvent(IEventManager eventManager, bool bAttach) {
      if (eventManager != null) {
        // The view-selected event is fetched by name from the event manager and subscribed or
        // unsubscribed as a whole.
        if (eventManager.GetEvent("ViewSelectedEvent", true, EventPromoteFlags.Promote) is IEvent viewChangedEvent) {
          if (bAttach) {
            viewChangedEvent.Targets += new ViewSelectedEventHandler(ViewChanged_Handler);
          }
          else {
            viewChangedEvent.Targets -= new ViewSelectedEventHandler(ViewChanged_Handler);
          }
        }
      }
    }

    private void AttachCultureChangedEvent(IEventManager eventManager, bool bAttach) {
      if (eventManager != null) {
        // On each culture change, CultureChanged_Handler rebuilds the view's content.
        if (eventManager.GetEvent("CultureChanged", true, EventPromoteFlags.Promote) is IEvent cultureChangedEvent) {
          if (bAttach) {
            cultureChangedEvent.Targets += new HmiObjectEventHandler(CultureChanged_Handler);
          }
          else {
            cultureChangedEvent.Targets -= new HmiObjectEventHandler(CultureChanged_Handler);
          }
        }
      }
    }

    /// <summary>
    /// Subscribes at most once; if the manager host or the language-settings manager is missing,
    /// later calls from UpdateSelection try again.
    /// </summary>
    private void AttachInputLanguageChangedEvent(bool bAttach) {
      if (bAttach) {
        // Attach object manager events
        if (ifLanguageSettingsManagerEvents == null) {
          if (GetService(typeof(IManagerHost)) is IManagerHost manHost) {
            // The language-settings manager is looked up in the manager host by its type key and
            // used only if it exposes object-change events.
            ifLanguageSettingsManagerEvents = manHost[TypeResolver.TextLanguageSettings] as IHmiObjectManagerEvents;
            if (ifLanguageSettingsManagerEvents != null) {
              ifLanguageSettingsManagerEvents.ObjectChangedEvent += new ObjectChangedEventHandler(OnLanguageSettingsManagerObjectChanged_Handler);
            }
          }
        }
      }
      else if (ifLanguageSettingsManagerEvents != null) {
        ifLanguageSettingsManagerEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(OnLanguageSettingsManagerObjectChanged_Handler);
        ifLanguageSettingsManagerEvents = null;
      }
    }

    /// <summary>
    /// Only changes to the editing-language property reach the view; all other property changes and
    /// any change after disposal are ignored.
    /// </summary>
    private void OnLanguageSettingsManagerObjectChanged_Handler(object sender, ObjectChangedEventArgs e) {
      if (!bIsDisposed && e.PropertyName == "EditingLanguageName") {
        propertyView.EditingLanguageChanged();
      }
    }

    private void AttachDeviceTypeChangedEvent(IEventManager eventManager, bool bAttach) {
      if (eventManager != null) {
        if (bAttach) {
          // Device-type changes are routed to DeviceTypeChanged_Handler, which may clear or
          // rebuild the current selection.
          eventManager["DeviceTypeChanged"].Targets += new DeviceTypeChangeEventHandler(DeviceTypeChanged_Handler);
        }
        else {
          eventManager["DeviceTypeChanged"].Targets -= new DeviceTypeChangeEventHandler(DeviceTypeChanged_Handler);
        }
      }
    }

    private void AttachDeviceThemeChangedEvent(IEventManager eventManager, bool bAttach) {
      if (eventManager != null) {
        if (bAttach) {
          // Any device-theme change resets the selection and schedules a rebuild.
          eventManager["DeviceThemeChanged"].Targets += new EventHandler(DeviceThemeChanged_Handler);
        }
        else {
          eventManager["DeviceThemeChanged"].Targets -= new EventHandler(DeviceThemeChanged_Handler);
        }
      }
    }

    /// <summary>
    /// Always drops the previous object's handlers first, so switching objects never leaves a stale
    /// subscription.
    /// </summary>
    private void AttachObjectRenamedAndDeletedEvent(object? objConnectTo) {
      if (saveHMIObjectEvent != null) {
        saveHMIObjectEvent.ObjectRenamedEvent -= new ObjectRenamedEventHandler(ObjectRenamedEvent_Handler);
        saveHMIObjectEvent.ObjectDeletedEvent -= new HmiObjectEventHandler(ObjectDeletedEvent_Handler);
        saveHMIObjectEvent = null;
      }

      if (objConnectTo != null) {
        // An object that provides no HMI event source yields null, and nothing is subscribed.
        saveHMIObjectEvent = objConnectTo.IHmiObjectEventsFromObject();
        if (saveHMIObjectEvent != null) {
          saveHMIObjectEvent.ObjectRenamedEvent += new ObjectRenamedEventHandler(ObjectRenamedEvent_Handler);
          saveHMIObjectEvent.ObjectDeletedEvent += new HmiObjectEventHandler(ObjectDeletedEvent_Handler);
        }
      }
    }
    #endregion
    #region Viewframe events
    private void ViewFrameVisibleChanged_Handler(object sender, EventArgs e) {
      // The check also covers auto-hide mode, so a collapsed auto-hide frame still refreshes; a
      // frame that is simply hidden does not.
      if ((viewFrame != null) && ((viewFrame.Visible) || (viewFrame.AutoHide))) {
        // Viewframe visible or in autohidemode
        if ((propertyView != null) && !propertyView.IsDisposed) {
          // Restart selection changed event
          RestartUpdateDelayTimer();
        }
      }
    }

    private void ViewFrameDockChanged_Handler(object sender, EventArgs e) {
    }

    private void ViewFrameUserVisibleChanged_Handler(object sender, UserVisibleChangedEventArgs e) {
      // Reacts only when the frame becomes visible to the user, not when it is hidden.
      if (e.UserVisible && propertyView != null && !propertyView.IsDisposed) {
        // Restart selection changed event
        RestartUpdateDelayTimer();
      }
    }
    #endregion

    private void SelectionChanged_Handler(object? sender, EventArgs e) {
      // Selection changes are ignored while the frame is hidden and not auto-hidden, or when the
      // control was built without a frame.
      if (viewFrame != null && propertyView != null) {
        if (viewFrame.Visible || viewFrame.AutoHide) {
          // Viewframe is visible or in autohide mod
          // Restart timer
          RestartUpdateDelayTimer();
        }
      }
    }

    /// <summary>
    /// Restart selection changed timer
    /// </summary>
    private void RestartUpdateDelayTimer() {
      // Stopping before starting restarts the wait; nothing is scheduled after disposal.
      if (!bIsDisposed && updateSelectionDelay != null) {
        updateSelectionDelay.Stop();
        updateSelectionDelay.Start();
      }
    }

    private void ViewChanged_Handler(object s, ViewSelectedEventArgs e) {
      // not used global view changes
      // no reaction
    }

    /// <summary>
    /// Looks for the first selected object on the changed device. If that object's handle no longer
    /// resolves in its context, the view gets a fresh empty holder and the caption reverts to
    /// default. Otherwise the shared holder is emptied and shown, and the timer rebuilds it from
    /// the global selection. Only the first match is handled.
    /// </summary>
    private void DeviceTypeChanged_Handler(object sender, DeviceTypeChangeEventArgs e) {
      if (propertyView != null &&
        e.DeviceHmiObject != null &&
        selectionHolder != null &&
        selectionHolder.SelectedObjects != null) {

        for (int i = 0; i < selectionHolder.SelectedObjects.Length; i++) {
          IHmiObject? obj = selectionHolder.SelectedObjects[i].IHmiObjectFromObject();
          if (obj != null && obj.Device != null && e.DeviceHmiObject == obj.Device) {
            if (obj.Handle.GetHmiObject(obj.Context) == null) {
              // clear selection
              propertyView.SetSelection(new SelectionHolder(null, null));
              UpdateCaptionText(null, null);
            }
            else {
              selectionHolder.SetSelection(null, null);
              propertyView.SetSelection(selectionHolder);
              RestartUpdateDelayTimer();
            }

            break;
          }
        }
      }
    }

    private void DeviceThemeChanged_Handler(object? sender, EventArgs e) {
      // The holder is cleared first, so the delayed UpdateSelection sees a changed selection and
      // fully rebinds the view, events and caption.
      selectionHolder.SetSelection(null, null);
      propertyView.SetSelection(selectionHolder);
      RestartUpdateDelayTimer();
    }

    /// <summary>
    /// Clearing, switching culture and then reselecting forces the view to rebuild its content
    /// under the new UI culture. It reuses the held selection instead of re-reading the global one.
    /// </summary>
    private void CultureChanged_Handler(object sender, HmiObjectEventArgs args) {
      if (propertyView != null) {
        // Save current culture
        CultureInfo current = Thread.CurrentThread.CurrentUICulture;

        // Clear old selection
        propertyView.SetSelection(new SelectionHolder(null, null));

        // Set new culture
        propertyView.SetCulture(current);

        // Rebuild selection
        propertyView.SetSelection(selectionHolder);

        // set caption text
        UpdateCaptionText(selectionHolder.SelectedObject, null);
      }
    }

    /// <summary>
    /// While the held object still exists, only the caption is rebuilt, picking up the new name;
    /// otherwise the whole selection is re-read.
    /// </summary>
    private void ObjectRenamedEvent_Handler(object sender, ObjectRenamedEventArgs args) {
      // check the global selection, the object may not be the selectionHolder.SelectedObject
      if (selectionHolder != null && !selectionHolder.SelectedObject.IsDeletedHMIObject()) {
        UpdateCaptionText(selectionHolder.SelectedObject, null);
      }
      else {
        UpdateSelection();  // there is no caption to update -> selObject is deleted (can lead to endless loop in case of failure :-) )
      }
    }

    private void ObjectDeletedEvent_Handler(object sender, HmiObjectEventArgs e) {
      // update selection
      UpdateSelection();
    }

    /// <summary>
    /// When disposed or while command-UI updates are frozen, the tick returns before any check or
    /// update.
    /// </summary>
    private void UpdateSelectionDelayTimer_Tick(object? sender, EventArgs e) {
      // Delay timer tick: do UpdateSelection() with all collected selections
      if (bIsDisposed || UIFreezeHandler.IsCommandUpdateUIFreezeActive) {
        // don't do anything, if disposed
        return;
      }

      bool bDoUpdate = true;

      // Check, if a progress dialog is open
      // GenericTreeview provokes a timer tick because it is selecting a new item in the tree but we want a progress dialog
      // to be always in the foreground
      if (Form.ActiveForm is ProgressDialog) {
        bDoUpdate = false;
        PropertySnapIn.AddMessageToLogFile(this, MessageLevels.INFO, String.Format(UpdateTimerProgressDialogMessage));
      }

      // we do not want a update of the property view when
      // the property view is visible and property frame does auto-hide
      IFrameManAttributes? frameAttributes = propertyView;
      // Unlike the progress-dialog case, this stops the timer, so no update happens until the next
      // event restarts it.
      if (frameAttributes != null && frameAttributes.KeepVisible) {
        bDoUpdate = false;
        updateSelectionDelay.Stop();
      }

      if (bDoUpdate) {
        UpdateSelection();
      }
    }

    /// <summary>
    /// Without a selection service, the view is updated with an empty selection.
    /// </summary>
    private void UpdateSelection() {
      if (globalSelectionService != null) {
        UpdateSelection(
          globalSelectionService.PrimarySelection,
          globalSelectionService.GetSelectedComponents());
      }
      else {
        UpdateSelection(null, null);
      }
    }

    /// <summary>
    /// Stops the timer so a pending tick does not repeat this work. Exceptions go to
    /// CheckRethrowGlobalExceptions, and the finally block clears the guard even if the exception
    /// is rethrown.
    /// </summary>
    private void UpdateSelection(object? currentObject, ICollection? objectsCollection) {
      if (!bIsDisposed && !bUpdatingPropertyView) {
        bUpdatingPropertyView = true;
        updateSelectionDelay.Stop();
        try {
          // check the selected object(s)
          selectionHolder.SetSelection(currentObject, objectsCollection);

          // Attach input language changed event, if selected object has a ToolIdent (was an ObWFieldObject)
          if (bIsAttachedToEvents) AttachInputLanguageChangedEvent(true);

          // Only a real change rebinds the view, the rename/delete subscription and the caption;
          // an unchanged selection just refreshes the existing property sheet.
          if (selectionHolder.SelectionChanged) {
            // if any selection change is in queue, set it also

            if (propertyView != null) {
              propertyView.SetSelection(selectionHolder);
            }

            // Start attach to the new Object changed and deleted events
            AttachObjectRenamedAndDeletedEvent(selectionHolder.SelectedObject);

            // check the window text
            UpdateCaptionText(selectionHolder.SelectedObject, null);
          }
          else if (propertyView != null
            && propertyView.PropertyClass != null
            && propertyView.PropertyClass.PropertySheet != null) {
            // set to foreground
            propertyView.PropertyClass.PropertySheet.RefreshForm();
          }
        }
        catch (Exception ex) {
          PropertySnapIn.CheckRethrowGlobalExceptions(this, ex);
        }
        finally {
          bUpdatingPropertyView = false;
        }
      }
    }

    /// <summary>
    /// Does nothing without a frame; a non-empty appendText is added directly after the computed
    /// caption, with no separator.
    /// </summary>
    private void UpdateCaptionText(object? selectedObject, string? appendText) {
      if (viewFrame != null) {
        // check the caption
        string caption = GetPropertyViewCaption(selectedObject);

        // append text
        if (!string.IsNullOrEmpty(appendText)) {
          caption += appendText;
        }
        // set the caption
        viewFrame.Caption = caption;
      }
    }
    #endregion
  }
