/*
 * Three proxy DLCs build an EditorController for standard projects, libraries and online projects,
 * each in CreateImplementation. Each one loads shared platform services by DLC id and chains a
 * block locator and a block opener into an editor restorer, which reopens editors from stored
 * sessions. It then passes the controller a list of editor events that close or reopen editors.
 * The standard variant wires nine such triggers, while the library and online variants wire only
 * the culture-change trigger. Every IEditorController member simply forwards to Implementation, so
 * all behaviour lives in the EditorController built here.
 */
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.UI;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.Model.Interface;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.DlcExtensions;

using ICultureManager = Siemens.Automation.ObjectFrame.ICultureManagerReadEvents;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
   /// <summary>
   /// DLC containing the editor controller with behavior specific to standard (component based) projects.
   /// </summary>
   internal class StandardEditorControllerDlc : ProxyDlcBase<IEditorController>, IEditorController
   {
      #region ProxyDlcBase implementation

      /// <summary>
      /// Services are loaded before the objects that need them, because each later constructor
      /// takes the earlier results as arguments.
      /// </summary>
      protected override IEditorController CreateImplementation()
      {
         // Typecast to IFeedbackService, because IUserFeedbackService does not support the member DefaultContext
         IFeedbackService feedbackService = LoadByDlcId<IFeedbackService>(DlcIds.Platform.CommonServices.FeedbackService);
         IEditorRegistry editorRegistry   = LoadByDlcId<IEditorRegistry>(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities.BlockEditorFrameDlcIds.EditorRegistry);
         ICoreContext coreContext         = LoadByDlcId<ICoreContext>(DlcIds.Platform.ObjectFrame.CoreContext);
         // Standard and online projects read the culture manager from the environment root object,
         // while the library variant reads it from the library data object.
         ICultureManager cultureManager   = ServiceProviderHelper.AccessService<ICultureManager>(coreContext.EnvironmentRootObject);
         
         // These two notification services are loaded only in the standard variant, because only
         // its event list has triggers that consume them.
         IMDDServiceFactoryInternal mddServiceFactory = LoadByDlcId<IMDDServiceFactoryInternal>(DlcIds.Iecpl.BlockLogic.MddServiceFactory);
         INotification onlineNotification             = LoadByDlcId<INotification>(DlcIds.Iecpl.BlockLogic.OnlineNotification);
         ISourceImportNotification sourceImportNotification = LoadByDlcId<ISourceImportNotification>(DlcIds.Iecpl.BlockLogic.SourceImportNotification);

         // The logger writes into the feedback service's default context, which is why the service
         // is loaded through the IFeedbackService type.
         EditorFeedbackLogger logger = new EditorFeedbackLogger(feedbackService.DefaultContext);

         IBlockService blockService   = LoadByDlcId<IBlockService>(DlcIds.Iecpl.BlockLogic.BlockService);
         // Restoring works as a chain: the locator finds blocks through the block service, and the
         // opener opens them through the command processor in this DLC's working context.
         IBlockLocator blockLocator   = new BlockLocator(blockService);
         ICommandProcessor cmdProc    = LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
         IBlockOpener blockOpener     = new BlockOpener(WorkingContext, cmdProc);
         IActiveEditorService activeEditorService = LoadByDlcId<IActiveEditorService>(DlcIds.Platform.FrameApplication.ActiveEditorService);
         // The restorer also takes the active editor service, so a restore session can interact
         // with the active editor as well as reopen blocks.
         IEditorRestorer restorer     = new EditorRestorer(activeEditorService, blockLocator, blockOpener);

         IUndoManager undoManager     = LoadByDlcId<IUndoManager>(DlcIds.Platform.CommonServices.UndoManager);
         System.IServiceProvider splOnlineServiceProvider = LoadByDlcId<System.IServiceProvider>(DlcIds.Iecpl.SplOnlineServiceProvider);
         // If the provider returns no online service, the cast yields null, and the
         // CloseOnlineEditorsWhenGoingOffline constructor then throws ArgumentNullException during
         // creation.
         var splOnlineService         = (ISplOnlineService)splOnlineServiceProvider.GetService(typeof(ISplOnlineService));
         
         IUndoState undoState         = LoadByDlcId<IUndoState>(FrameDlcIds.UndoState);
         IIdentConsistencyManager identConsistencyManager = LoadByDlcId<IIdentConsistencyManager>(DlcIds.Iecpl.Frame.IdentConsistencyManager);
         // The adapter joins the editor registry and the ident consistency manager into the
         // consistency source for the external-change trigger. That trigger closes an editor only
         // when the editor goes from inconsistent back to consistent outside undo and language
         // adaption.
         IEditorConsistencyManager consistencyManager = new EditorConsistencyAdapter(editorRegistry, identConsistencyManager);

         // Each event keeps its own session store and subscribes to its source only once
         // SetController receives a non-null controller. Passing null unsubscribes it again, so no
         // handler is attached twice.
         IEditorEvent[] events = new IEditorEvent[]
            {
               new ReopenEditorWhenBlockIsUploaded(onlineNotification),
               new ReopenEditorWhenCompileTimestampUndone(undoManager),
               new ReopenEditorWhenEditingCultureChanged(cultureManager),
               new ReopenEditorWhenLibraryChanged(mddServiceFactory),
               new CloseOnlineEditorsWhenGoingOffline(splOnlineService),
               new CloseEditorWhenBlockIsDeleted(editorRegistry),
               new ReopenEditorWhenSourcesAreImported(sourceImportNotification),
               new CloseInconsistentEditorWhenBlockIsChangedExternally(editorRegistry, undoState, consistencyManager),
               new StoreSessionObjectWhenEditorIsClosed(editorRegistry),
            };
         
         // The same command processor instance goes to both the block opener and the controller.
         return new EditorController(editorRegistry, logger, feedbackService, restorer, cmdProc, events);
      }

      /// <summary>
      /// Clone always returns a new instance of this same class rather than a copy. The clone is
      /// attached to the given working context, and its opener then uses that context.
      /// </summary>
      protected override IDlc Clone(IWorkingContext workingContext)
      {
         IDlc clone = new StandardEditorControllerDlc();
         clone.Attach(workingContext);
         return clone;
      }

      #endregion

      #region IEditorController implementation

      /// <summary>
      /// Every IEditorController member passes its arguments straight to Implementation and adds no
      /// behaviour of its own.
      /// </summary>
      public IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> GetOpenedEditors()
      {
         return Implementation.GetOpenedEditors();
      }

      /// <summary>
      /// The caption and display strategy pass through unchanged, so the controller alone decides
      /// how the announcement looks.
      /// </summary>
      public void AnnounceEditors(IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> editorsToClose, FeedbackId feedbackId, MultiLanguageString msgBoxCaptionId, DisplayStrategy displayStrategy)
      {
         Implementation.AnnounceEditors(editorsToClose, feedbackId, msgBoxCaptionId, displayStrategy);
      }

      public IEditorRestoreSession CloseEditors(IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> editorsToClose)
      {
         return Implementation.CloseEditors(editorsToClose);
      }

      public void RestoreEditors(IEditorRestoreSession session)
      {
         Implementation.RestoreEditors(session);
      }

      #endregion
   }

   /// <summary>
   /// DLC containing the editor controller with behavior specific to libraries.
   /// </summary>
   internal class LibraryEditorControllerDlc : ProxyDlcBase<IEditorController>, IEditorController
   {
      #region ProxyDlcBase implementation

      /// <summary>
      /// Libraries get the same restore chain as standard projects, but they get no online, undo,
      /// import or consistency services.
      /// </summary>
      protected override IEditorController CreateImplementation()
      {
         // Typecast to IFeedbackService, because IUserFeedbackService does not support the member DefaultContext
         IFeedbackService feedbackService = LoadByDlcId<IFeedbackService>(DlcIds.Platform.CommonServices.FeedbackService);
         IEditorRegistry editorRegistry   = LoadByDlcId<IEditorRegistry>(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities.BlockEditorFrameDlcIds.EditorRegistry);
         ICoreContext coreContext         = LoadByDlcId<ICoreContext>(DlcIds.Platform.ObjectFrame.CoreContext);
         // The library data object is picked from the core context's root objects, so the culture
         // manager comes from the library rather than the environment root.
         ICoreObject libraryObject        = PLCLibraryUtilities.GetLibraryDataObject(coreContext.RootObjects);
         ICultureManager cultureManager   = ServiceProviderHelper.AccessService<ICultureManager>(libraryObject);

         EditorFeedbackLogger logger = new EditorFeedbackLogger(feedbackService.DefaultContext);

         IBlockService blockService   = LoadByDlcId<IBlockService>(DlcIds.Iecpl.BlockLogic.BlockService);
         IBlockLocator blockLocator   = new BlockLocator(blockService);
         ICommandProcessor cmdProc    = LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
         IBlockOpener blockOpener     = new BlockOpener(WorkingContext, cmdProc);
         IActiveEditorService activeEditorService = LoadByDlcId<IActiveEditorService>(DlcIds.Platform.FrameApplication.ActiveEditorService);
         IEditorRestorer restorer     = new EditorRestorer(activeEditorService, blockLocator, blockOpener);
         
         // Only the editing-culture trigger is registered here. Deleted blocks, going offline and
         // external changes therefore do not close editors in a library.
         IEditorEvent[] events = new IEditorEvent[]
            {
               new ReopenEditorWhenEditingCultureChanged(cultureManager),
            };
         
         // The controller is built with the same arguments as in the standard variant, so only the
         // event list sets the library behaviour apart.
         return new EditorController(editorRegistry, logger, feedbackService, restorer, cmdProc, events);
      }

      protected override IDlc Clone(IWorkingContext workingContext)
      {
         // The clone has the library type, so a clone never falls back to the standard set of
         // triggers.
         IDlc clone = new LibraryEditorControllerDlc();
         clone.Attach(workingContext);
         return clone;
      }

      #endregion

      #region IEditorController implementation

      public IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> GetOpenedEditors()
      {
         return Implementation.GetOpenedEditors();
      }

      public void AnnounceEditors(IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> editorsToClose, FeedbackId feedbackId, MultiLanguageString msgBoxCaptionId, DisplayStrategy displayStrategy)
      {
         Implementation.AnnounceEditors(editorsToClose, feedbackId, msgBoxCaptionId, displayStrategy);
      }

      public IEditorRestoreSession CloseEditors(IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> editorsToClose)
      {
         return Implementation.CloseEditors(editorsToClose);
      }

      public void RestoreEditors(IEditorRestoreSession session)
      {
         Implementation.RestoreEditors(session);
      }

      #endregion
   }

   /// <summary>
   /// DLC containing the editor controller with behavior specific to online projects.
   /// </summary>
   internal class OnlineEditorControllerDlc : ProxyDlcBase<IEditorController>, IEditorController
   {
      #region ProxyDlcBase implementation

      /// <summary>
      /// Online projects build the same chain as libraries, except that the culture manager comes
      /// from the environment root object.
      /// </summary>
      protected override IEditorController CreateImplementation()
      {
         // Typecast to IFeedbackService, because IUserFeedbackService does not support the member DefaultContext
         IFeedbackService feedbackService = LoadByDlcId<IFeedbackService>(DlcIds.Platform.CommonServices.FeedbackService);
         IEditorRegistry editorRegistry   = LoadByDlcId<IEditorRegistry>(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities.BlockEditorFrameDlcIds.EditorRegistry);
         ICoreContext coreContext         = LoadByDlcId<ICoreContext>(DlcIds.Platform.ObjectFrame.CoreContext);
         ICultureManager cultureManager   = ServiceProviderHelper.AccessService<ICultureManager>(coreContext.EnvironmentRootObject);
         
         EditorFeedbackLogger logger = new EditorFeedbackLogger(feedbackService.DefaultContext);

         IBlockService blockService   = LoadByDlcId<IBlockService>(DlcIds.Iecpl.BlockLogic.BlockService);
         IBlockLocator blockLocator   = new BlockLocator(blockService);
         ICommandProcessor cmdProc    = LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
         // The opener uses this DLC's own working context, so editors restored here open in that
         // context.
         IBlockOpener blockOpener     = new BlockOpener(WorkingContext, cmdProc);
         IActiveEditorService activeEditorService = LoadByDlcId<IActiveEditorService>(DlcIds.Platform.FrameApplication.ActiveEditorService);
         IEditorRestorer restorer     = new EditorRestorer(activeEditorService, blockLocator, blockOpener);
         
         // With only the culture trigger present, online editors are not closed here when blocks
         // are deleted or the target goes offline.
         IEditorEvent[] events = new IEditorEvent[]
            {
               new ReopenEditorWhenEditingCultureChanged(cultureManager),
            };
         
         // The event array is new for each call, so controllers never share trigger instances or
         // their stored sessions.
         return new EditorController(editorRegistry, logger, feedbackService, restorer, cmdProc, events);
      }

      protected override IDlc Clone(IWorkingContext workingContext)
      {
         // Like the other variants, the clone keeps its class and therefore its reduced event
         // list.
         IDlc clone = new OnlineEditorControllerDlc();
         clone.Attach(workingContext);
         return clone;
      }

      #endregion

      #region IEditorController implementation

      public IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> GetOpenedEditors()
      {
         return Implementation.GetOpenedEditors();
      }

      public void AnnounceEditors(IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> editorsToClose, FeedbackId feedbackId, MultiLanguageString msgBoxCaptionId, DisplayStrategy displayStrategy)
      {
         Implementation.AnnounceEditors(editorsToClose, feedbackId, msgBoxCaptionId, displayStrategy);
      }

      public IEditorRestoreSession CloseEditors(IEnumerable<Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.IEditor> editorsToClose)
      {
         return Implementation.CloseEditors(editorsToClose);
      }

      /// <summary>
      /// The session goes unchanged to Implementation, so whatever RestoreEditors does with a used
      /// or empty session is decided there.
      /// </summary>
      public void RestoreEditors(IEditorRestoreSession session)
      {
         Implementation.RestoreEditors(session);
      }

      #endregion
   }
}
