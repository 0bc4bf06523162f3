/*
 * Base editor initializer that validates its inputs and splits startup into PreInitialize,
 * Initialize and PostInitialize hooks, of which only Initialize does work by default. Initialize
 * attaches an open mode visualizer to the main view frame's info area and adapts the multiuser
 * banner. It shows a read-only banner when access control denies write access, taking the missing
 * function rights from the CompareAccessRights or the AccessRights argument. Identifier adaptation
 * is offered to subclasses through AdaptIdents, which delegates to the injected service.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Library.UI.EditorSupport;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Automation.Umac.UI.EditorReadonlySupport;
using Siemens.Automation.UserInterface;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  public class EditorInitializer : IEditorInitializer
  {
    public EditorInitializer(IIdentAdaptionService identAdaptionService)
    {
      if (identAdaptionService == null)
        throw new System.ArgumentNullException("identAdaptionService");

      m_IdentAdaptionService = identAdaptionService;
    }

    /// <summary>
    /// Each explicit interface method throws ArgumentNullException for a null editor or null
    /// arguments before calling its overridable hook, so overrides can rely on both being non-null.
    /// </summary>
    void IEditorInitializer.Initialize(IEditor editor, NameObjectCollection arguments)
    {
      if (editor == null)
        throw new System.ArgumentNullException("editor");

      if (arguments == null)
        throw new System.ArgumentNullException("arguments");

      Initialize(editor, arguments);
    }

    void IEditorInitializer.PostInitialize(IEditor editor, NameObjectCollection arguments)
    {
      if (editor == null)
        throw new System.ArgumentNullException("editor");

      if (arguments == null)
        throw new System.ArgumentNullException("arguments");

      PostInitialize(editor, arguments);
    }

    void IEditorInitializer.PreInitialize(IEditor editor, NameObjectCollection arguments)
    {
      if (editor == null)
        throw new System.ArgumentNullException("editor");

      if (arguments == null)
        throw new System.ArgumentNullException("arguments");

      PreInitialize(editor, arguments);
    }

    protected virtual void PostInitialize(IEditor editor, NameObjectCollection arguments)
    {
    }

    protected virtual void PreInitialize(IEditor editor, NameObjectCollection arguments)
    {
    }

    protected virtual void Initialize(IEditor editor, NameObjectCollection arguments)
    {
      // The visualizer is attached only when the frame, the info area and both language services
      // are non-null.
      var openModeProvider = editor.GetLanguageService<IOpenModeProvider>();
      var feedbackContext = editor.GetLanguageService<IFeedbackContext>();
      var viewFrame = editor.MainViewFrame;
      var frameInfoArea = viewFrame.GetService<IFrameInfoArea>();

      var editorFrame = viewFrame.GetService<IEditorFrame>();

      if (CanAttachOpenModeVisualizer(editor, viewFrame, frameInfoArea, openModeProvider, feedbackContext))
        CreateAndAttachOpenModeVisualizer(editor, viewFrame, frameInfoArea, openModeProvider, feedbackContext);

      editor.CoreObject.AdaptMultiuserBanner(editorFrame);

      // Command Line Editor - otherwise regression: AR 209605
      // Entire compare editor
      // Reference projects are not read-only by privilege and out of scope (see FEAT-138674, FEAT-137596, UC 4.15-14, Implementation Restriction CLE-347)
      var coreObject = editor.CoreObject;
      // Because && binds tighter than ||, the banner check runs when there is no
      // CompareAccessRights key, or when the object is neither a library element, an online object
      // nor part of a reference project. For example, a compare of a library element skips it,
      // while any open without that key always goes on to the access check.
      var activateReadonlyBanner = !arguments.Keys.Contains("CompareAccessRights") || !coreObject.IsLibElement() && !coreObject.IsOnlineObject() && !ProjectStateHelper.IsFromReferenceProject(coreObject);

      if (activateReadonlyBanner)
        ActivateAcpReadOnlyBanner(editor.WorkingContext, editorFrame, arguments);
    }

    /// <summary>
    /// Lets subclasses choose when identifiers are adapted; the base Initialize does not call it.
    /// </summary>
    protected void AdaptIdents(IEditor editor, NameObjectCollection arguments)
    {
      m_IdentAdaptionService.AdaptIdents(editor, arguments);
    }

    private static bool CanAttachOpenModeVisualizer(IEditor editor, IViewFrame frame, IFrameInfoArea frameInfoArea,
      IOpenModeProvider openModeProvider, IFeedbackContext feedbackContext)
    {
      // Editors in CompareTarget mode never get the visualizer, and every dependency must be
      // present.
      return frame != null && frameInfoArea != null && openModeProvider != null && feedbackContext != null &&
             editor.Mode != EditorMode.CompareTarget;
    }

    private static void CreateAndAttachOpenModeVisualizer(IEditor editor, IFrame frame, IFrameInfoArea frameInfoArea,
      IOpenModeProvider openModeProvider, IFeedbackContext feedbackContext)
    {
      // The creator gets a message creator built on the editor's feedback context, the core object
      // and this factory from the DLC resolver; both the creator and the visualizer are attached
      // to the frame.
      var frameInfoAreaSupportFactoryForByCopyInstanceFactory = editor.WorkingContext.DlcResolver.Get<IFrameInfoAreaSupportFactoryForByCopyInstanceFactory>();
      var openModeFrameInfoAreaSupportFactoryCreator = new OpenModeFrameInfoAreaSupportFactoryCreator(
        new OpenModeMessageCreator(feedbackContext, DisplayStrategy.NotDefined), editor.CoreObject, frameInfoAreaSupportFactoryForByCopyInstanceFactory);
      var openModeCategoryProvider = new OpenModeCategoryProvider();
      var frameInfoAreaBasedOpenModeVisualizer = new FrameInfoAreaBasedOpenModeVisualizer(frameInfoArea,
        openModeProvider, openModeFrameInfoAreaSupportFactoryCreator, openModeCategoryProvider);

      frame.Attach(frameInfoAreaBasedOpenModeVisualizer);
      frame.Attach(openModeFrameInfoAreaSupportFactoryCreator);
    }

    private static void ActivateAcpReadOnlyBanner(IWorkingContext workingContext, IEditorFrame editorFrame, NameObjectCollection arguments)
    {
      // Nothing is shown unless access control exists for these arguments and denies write access.
      if (IsEditorAccessReadOnly(arguments))
      {
        IEnumerable<string> missingFunctionRightIds;
        // CompareAccessRights takes precedence over AccessRights. Each value is cast directly, so
        // a value of another type throws InvalidCastException.
        if (arguments.Keys.Contains("CompareAccessRights"))
        {
          var acpCheckResult = (AcpCheckResult)arguments["CompareAccessRights"];
          missingFunctionRightIds = acpCheckResult.MissingFunctionRights;
        }
        else
        {
          var accessControlResult = (AccessControlResult)arguments["AccessRights"];
          var accessInfo = accessControlResult.CommandTargetAccessControlResult.AccessInfo;

          // if it fails we don't care - the banner will look the same either way
          var acpAccessInfo = accessInfo as IAcpAccessInfo;
          // When the access info is not an IAcpAccessInfo, the banner receives null as the list of
          // missing rights.
          missingFunctionRightIds = acpAccessInfo?.MissingFunctionRightIds;
        }
        ActivateReadOnlyBanner(workingContext, editorFrame, missingFunctionRightIds);
      }
    }

    private static bool IsEditorAccessReadOnly(NameObjectCollection arguments)
    {
      var editorAccessControl = AcpSupport.CreateEditorAccessControl(arguments);
      // When there is no access control object, the editor is treated as writable.
      if (editorAccessControl == null)
        return false;

      return !editorAccessControl.IsWriteAccessGranted();
    }

    private static void ActivateReadOnlyBanner(IWorkingContext workingContext, IEditorFrame editorFrame,
      IEnumerable<string>  missingFunctionRightIds)
    {
      // The banner manager is resolved from the working context's DLC resolver on each call.
      var editorBannerManager = workingContext.DlcResolver.Get<IEditorBannerManager>();
      editorBannerManager.ActivateReadonlyBanner(editorFrame, missingFunctionRightIds);
    }

    private readonly IIdentAdaptionService m_IdentAdaptionService;
  }
}
