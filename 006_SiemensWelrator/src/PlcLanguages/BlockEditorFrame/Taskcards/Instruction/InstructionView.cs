/*
 * Hosts the instruction browser control as a view: it creates the control, wires its events to an
 * IInstructionViewSupport, and passes settings changes and project profile changes on to the
 * control and its palette frame. The support must be supplied through Initialize before any
 * browser event that uses it fires. PostAttach loads and subscribes to the settings and library
 * content services, PreDetach unsubscribes and clears them, and Close detaches the control's
 * events. Session data is remembered so that a control created later can restore it. Selection
 * aspects are built on the first service request and disposed with the view.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
   using System;
   using System.Drawing;
   using Siemens.Automation.Basics;
   using Siemens.Automation.CommonServices;
   using Siemens.Automation.CommonServices.SettingsService;
   using Siemens.Automation.FrameApplication;
   using Siemens.Automation.FrameApplication.ViewManager;
   using Siemens.Automation.FrameApplication.WindowManager;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Automation.ObjectFrame.Extensions;
   using Siemens.Automation.UI.Controls;
   using Siemens.Automation.UI.Dpi;
   using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
   using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Selection;
   using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
   using Siemens.Welrator.PlcLanguages.BlockLogic;
   using Siemens.Welrator.PlcLanguages.Utilities;

   /// <summary>
   /// Implements an <see cref="IInstructionView"/>.
   /// </summary>
   internal class InstructionView
      : AbstractViewDlc<InstructionBrowser>, IInstructionView
   {
      #region IInstructionView implementation

      /// <summary>
      /// Throws InvalidOperationException until Initialize has stored a support object, so every
      /// browser event handler that goes through this property requires Initialize to have run
      /// first.
      /// </summary>
      private IInstructionViewSupport Support
      {
         get
         {
            if (m_Support == null)
            {
               throw new InvalidOperationException("Instance has not been initialized.");
            }
            return m_Support;
         }
      }

      /// <inheritdoc/>
      public void Initialize(IInstructionViewSupport support)
      {
         // The null check runs before the assignment, so a null argument throws and leaves any
         // earlier support object in place.
         m_Support = support ?? throw new ArgumentNullException(nameof(support));
      }

      #endregion

      #region ISelectionAspects implementation

      /// <summary>
      /// Selection aspects are answered here even while no control exists. Other requests go to the
      /// control when there is one and fall back to the base view only otherwise.
      /// </summary>
      protected override object GetService(Type serviceType)
      {
         if (serviceType == typeof(ISelectionAspects))
         {
            // Returns null while no support object is set or no local selection provider can be
            // found.
            return GetSelectionAspects();
         }
         else if (Control != null)
         {
            return ((IServiceProvider)Control).GetService(serviceType);
         }
         else
         {
            return base.GetService(serviceType);
         }
      }

      #endregion

      #region IView implementation.

      /// <inheritdoc/>
      public override string ClassName
      {
         // Uses the runtime type, so a derived view reports its own full name.
         get { return GetType().FullName; }
      }

      /// <inheritdoc/>
      protected override InstructionBrowser CreateViewControl()
      {
         // Each handler subscribed here is removed again in Close, so a new subscription needs a
         // matching removal there.
         var view = new InstructionBrowser();
         view.InstructionDoubleClicked += InstructionBrowser_InsertInstruction;
         view.InstructionEnterKeyPressed += InstructionBrowser_InsertInstruction;
         view.CanDisplayCommand += InstructionBrowser_CanDisplayCommand;
         view.VersionUpdated += InstructionBrowser_VersionUpdated;
         view.ProvideInstructionData += InstructionBrowser_ProvideInstructionData;

         view.SetViewFrame(ViewFrame);
         view.SetWorkingContext(WorkingContext);

         // Session data stored by OnRestoreSessionState before the control existed is applied
         // here, always with the ProjectLoad reason, whatever reason it was stored with.
         if (m_StoredSessionData != null)
         {
            view.RestoreSession(m_StoredSessionData, SessionReason.ProjectLoad);
         }

         view.InitControl();

         // The settings service is only set in PostAttach, so a control created before that keeps
         // its default header visibility until the setting next changes.
         if (m_SettingsService != null)
         {
            view.HeaderVisible = m_SettingsService.GetValue<bool>(ShowHideColumnHeaders.ShowColumnHeadersSetting);
         }

         return view;
      }

      /// <inheritdoc/>
      InstructionBrowser IInstructionView.InstructionBrowser => (InstructionBrowser)Control;

      /// <inheritdoc/>
      protected virtual string AccessibleName => "Siemens.Welrator.PlcLanguages.PLFrame.InstructionBrowser";

      ///<inheritdoc/>
      public override void PostAttach()
      {
         base.PostAttach();
         m_SettingsService = WorkingContext.DlcManager.LoadByDlcId<ISettingsService>(DlcIds.Platform.CommonServices.SettingsService, true);
         // This handler keeps HeaderVisible in step with the column-header setting for as long as
         // the view is attached.
         m_SettingsService.AddSettingChangedEventHandler(ShowHideColumnHeaders.ShowColumnHeadersSetting, SettingsService_SettingChanged);
         m_LibraryContentService = WorkingContext.DlcManager.LoadByDlcId<ILibraryContentService>(DlcIds.Iecpl.BlockLogic.LibraryContentService);
         // A profile change refreshes the palette's status text and icon through
         // ConsiderInstructionProfile.
         m_LibraryContentService.ProjectProfileChangedEvent += LibraryContentService_ProjectProfileChangedEvent;
      }

      /// <inheritdoc/>
      public override void Close()
      {
         // Control is null if the view control was never created, and then there is nothing to
         // unsubscribe.
         if (Control != null)
         {
            Control.InstructionDoubleClicked -= InstructionBrowser_InsertInstruction;
            Control.InstructionEnterKeyPressed -= InstructionBrowser_InsertInstruction;
            Control.CanDisplayCommand -= InstructionBrowser_CanDisplayCommand;
            Control.VersionUpdated -= InstructionBrowser_VersionUpdated;
            Control.ProvideInstructionData -= InstructionBrowser_ProvideInstructionData;
         }
         base.Close();
      }

      /// <inheritdoc/>
      public override void PreDetach()
      {
         // Undoes the subscriptions made in PostAttach. Both service fields are dereferenced, so
         // PostAttach must have run before this is called.
         m_SettingsService.RemoveSettingChangedEventHandler(ShowHideColumnHeaders.ShowColumnHeadersSetting, SettingsService_SettingChanged);
         m_SettingsService = null;
         m_LibraryContentService.ProjectProfileChangedEvent -= LibraryContentService_ProjectProfileChangedEvent;
         m_LibraryContentService = null;
         base.PreDetach();
      }

      /// <inheritdoc/>
      protected override object OnGetSessionState(SessionReason sessionReason)
      {
         // Without a control no session is produced and null is returned.
         if (Control != null)
         {
            return Control.GetSession(sessionReason);
         }
         return null;
      }

      /// <inheritdoc/>
      protected override void OnRestoreSessionState(object session, SessionReason sessionReason)
      {
         // The session is kept even when a control exists, so that a control created later can
         // restore it in CreateViewControl.
         m_StoredSessionData = session;
         if (Control != null)
         {
            Control.RestoreSession(m_StoredSessionData, sessionReason);
         }
      }

      /// <summary>
      /// Each move to a non-null frame refreshes the palette's status text and icon for the active
      /// profile. Moving to a null frame leaves them unchanged.
      /// </summary>
      protected override void OnViewFrameChanged(IViewFrame currentViewFrame, IViewFrame previousViewFrame)
      {
         base.OnViewFrameChanged(currentViewFrame, previousViewFrame);
         if (currentViewFrame != null)
         {
            ConsiderInstructionProfile(currentViewFrame);
         }
      }

      /// <inheritdoc/>
      protected override void Dispose(bool disposing)
      {
         // Selection aspects are released only on explicit disposal, after the base view has been
         // disposed.
         base.Dispose(disposing);
         if (disposing)
         {
            m_SelectionAspects?.Dispose();
            m_SelectionAspects = null;
         }
      }
      #endregion
      
      private void InstructionBrowser_InsertInstruction(object sender, InstructionEventArgs e)
      {
         // Only GUI element nodes are inserted, but selection providers are refreshed for any
         // element, whether it was inserted or not.
         if (e.Element is IGuiElementNode instruction)
         {
            Support.InsertInstruction(instruction);
         }

         m_SelectionAspects?.RefreshSelectionProviders();
      }

      private void InstructionBrowser_CanDisplayCommand(object sender, CanDisplayCommandArgs e)
      {
         switch (e.CommandId)
         {
            // Only the insert command's enabled state depends on the support. Any other command id
            // leaves the update untouched.
            case "IECPL.BlockEditorFrame.InsertInstruction":
               var instruction = e.ElementNode;
               e.Update.Enabled = Support.CanInsertInstruction(instruction);
               break;
            default:
               // Do nothing because this command is not sensitive
               break;
         }
      }

      private void InstructionBrowser_VersionUpdated(object sender, EventArgs e)
      {
         m_SelectionAspects?.RefreshSelectionProviders();
      }

      private void InstructionBrowser_ProvideInstructionData(object sender, ClipboardEventArgs e)
      {
         // Clipboard content for the event's node is produced by the support object, which must
         // already be initialized.
         Support.ProvideClipboardData(e.FormatterCache, e.Node);
      }

      private void SettingsService_SettingChanged(object sender, SettingChangedEventArgs e)
      {
         // Because this returns early, a setting change that arrives while no control exists is
         // not applied. The next control created by CreateViewControl reads the current value
         // instead.
         if (Control == null)
         {
            // If Control is null we assume that the services are shutted down
            return;
         }

         string servicename = e.SettingInfo.Id;
         switch (servicename)
         {
            // Only the column-header setting is handled, and its new boolean value is copied into
            // HeaderVisible.
            case ShowHideColumnHeaders.ShowColumnHeadersSetting:
               Control.HeaderVisible = e.NewState.GetValue<bool>();
               break;
            default:
               // Do nothing because we not interested on the setting change
               break;
         }
      }

      private void LibraryContentService_ProjectProfileChangedEvent(object sender, ProjectProfileChangedEventArgs e)
      {
         // Without a view frame there is no palette to update.
         if (ViewFrame != null)
         {
            ConsiderInstructionProfile(ViewFrame);
         }
      }

      /// <summary>
      /// Returns null for a missing or closed frame, or when the frame control is not a Palette. In
      /// each of these cases the caller skips the update.
      /// </summary>
      private static Palette GetPaletteControl(IViewFrame viewFrame)
      {
         if (viewFrame == null)
         {
            return null;
         }

         if (viewFrame.IsClosed)
         { 
            return null;
         }

         return viewFrame.FrameControl as Palette;
      }

      /// <summary>
      /// Considers the instruction profile of project and updates the taskcard title.
      /// </summary>
      /// <param name="viewFrame">The view frame of the taskcard.</param>
      private void ConsiderInstructionProfile(IViewFrame viewFrame)
      {
         Palette paletteControl = GetPaletteControl(viewFrame);
         if (paletteControl == null)
         {
            return;
         }

         // The profile service is loaded temporarily and released when the using block ends. If it
         // cannot be loaded, the palette keeps its current text and icon.
         using (WorkingContext.DlcManager.LoadTemporaryByDlcId<IInstructionProfileService>(FrameDlcIds.InstructionProfile.Service, out var profileService))
         {
            if (profileService == null)
            {
               return;
            }
            // A null active profile clears the status, leaving empty text and no icon.
            ICoreObject activeProfile = profileService.ActiveProfile;
            paletteControl.MultiLanguageStatusText = GetPaletteStatusText(activeProfile);
            paletteControl.StatusIcon = GetPaletteStatusIcon(activeProfile);
         }
      }

      /// <summary>
      /// Gets a <see cref="MultiLanguageString"/> from the specified instruction profile. 
      /// </summary>
      /// <param name="profile">The instruction profile.</param>
      /// <returns>The <see cref="MultiLanguageString"/>.</returns>
      private static MultiLanguageString GetPaletteStatusText(ICoreObject profile)
      {
         if (profile == null)
         {
            return string.Empty;
         }

         // Combines the tooltip resource entry with the profile's name, which is passed as an
         // argument.
         return new MultiLanguageString(nameof(InstructionProfileResources.CurrentInstructionProfile_InstructionTaskcard_TooltipText), typeof(InstructionProfileResources), profile.GetName());
      }

      /// <summary>
      /// Resolve status icon from the instruction profile.
      /// </summary>
      /// <param name="profile">The instruction profile.</param>
      /// <returns>The <see cref="Icon"/> if an icon is needed. Otherwise null.</returns>
      private Icon GetPaletteStatusIcon(ICoreObject profile)
      {
         if (profile == null)
         {
            return null;
         }

         // The image resource is created on the first call and cached in m_StatusIconResource;
         // later calls reuse it. The icon is requested at 16 by 16 logical pixels converted to the
         // device size for the current DPI.
         var icon = LazyValue.Get(ref m_StatusIconResource, () => new ImageResource(typeof(InstructionProfileResources), nameof(InstructionProfileResources.InstructionProfileObjectIcon)));
         return icon.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16,16)));
      }

      private ISelectionAspects GetSelectionAspects()
      {
         // Built only once both a support object and a local selection provider are available.
         // Until then each call returns null and tries again on the next request.
         if (m_SelectionAspects == null && m_Support != null)
         {
            var localSelectionProvider = this.GetService<ILocalSelectionProvider>();
            if (localSelectionProvider != null)
            {
               m_SelectionAspects = new SelectionAspects(m_Support.PlcInfo, localSelectionProvider, WorkingContext.DlcManager);
            }
         }
         return m_SelectionAspects;
      }

      private ISettingsService m_SettingsService;
      /// <summary>
      /// The last session passed to OnRestoreSessionState, applied again whenever the control is
      /// created.
      /// </summary>
      private object m_StoredSessionData;
      private ILibraryContentService m_LibraryContentService;
      private ImageResource m_StatusIconResource;
      /// <summary>
      /// Created by GetSelectionAspects and released in Dispose.
      /// </summary>
      private SelectionAspects m_SelectionAspects;
      /// <summary>
      /// Set by Initialize. GetSelectionAspects reads it directly so that a missing support object
      /// does not throw there.
      /// </summary>
      private IInstructionViewSupport m_Support;
   }
}
