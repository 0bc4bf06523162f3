/*
 * Keeps one editor's view frames, with the main frame fixed at index 0, and builds find/replace
 * support over them. A FindReplaceController is created from the IFindReplaceActions services of
 * the frames' views, and an MRU service is built on top of that controller. Both are thrown away
 * and rebuilt when sub frames are added, and both are disposed with the collection. The controller
 * stays null when no frame has a working context or no view offers find/replace actions; the MRU
 * service is then not created either.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Linq;
using DynamicActiveViewFrameDetourFactory = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.DynamicActiveViewFrameDetourFactory;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// This class is responsible to provide all View Frames
    /// (Main Frame and optionally additional sub frames) belonging to a single Editor
    /// </summary>
    public sealed class EditorViewFrameCollection : IDisposable, IEditorFindReplaceSupport
    {
        /// <summary>
        /// The main frame must not be null. A null additionalViewFrames array is accepted and
        /// simply adds nothing. The main frame is inserted first because MainViewFrame reads index
        /// 0.
        /// </summary>
        public EditorViewFrameCollection(IViewFrame mainViewFrame, params IViewFrame[] additionalViewFrames)
        {
            if (mainViewFrame == null) throw new ArgumentNullException("mainViewFrame");

            var viewFramesTemporary = new List<IViewFrame> {mainViewFrame};
            if (additionalViewFrames != null)
            {
                viewFramesTemporary.AddRange(additionalViewFrames);
            }
            m_ViewFrames = viewFramesTemporary.ToList();
            this.InitFindReplaceController();

            // Must run after the controller is initialized, because the MRU service wraps the
            // controller and is skipped when none was built.
            InitFindReplaceMruService(m_ViewFrames[0]);
        }

        /// <summary>
        /// The old controller and MRU service are disposed and rebuilt so that the new frames'
        /// find/replace actions are included. InitializeFindReplaceController is called directly
        /// because the field has just been cleared.
        /// </summary>
        public void AddSubFrames(params IViewFrame[] subFrame)
        {
            if (subFrame == null) throw new ArgumentNullException("subFrame");
            m_ViewFrames.AddRange(subFrame);
            if (m_FindReplaceController != null)
            {
                m_FindReplaceController.Dispose();
                m_FindReplaceController = null;
            }
            if (m_FindReplaceMRUService != null)
            {
                m_FindReplaceMRUService.Dispose();
                m_FindReplaceMRUService = null;
            }

            InitializeFindReplaceController();
            InitFindReplaceMruService(m_ViewFrames[0]);
        }

        private void InitFindReplaceController()
        {
            if (m_FindReplaceController != null) // if it is not null return
            {
                return;
            }
            InitializeFindReplaceController();
        }

        /// <summary>
        /// The working context comes from the first frame that has one. The active editor service
        /// is loaded with ThrowOnError.No, so it may be null, while a missing feedback service
        /// throws. The command processor is cast with as, so any other loaded type leaves
        /// CommandProcessor null.
        /// </summary>
        private void InitializeFindReplaceController()
        {
            IWorkingContext workingContext = m_ViewFrames.Select(frame => frame.WorkingContext).ExcludeNull().FirstOrDefault();

            if (workingContext != null)
            {
                var findReplaceActions = m_ViewFrames
                        .Select(frame => frame.View).ExcludeNull()
                        .Select(view => view.GetService<IFindReplaceActions>())
                        .ExcludeNull()
                        .ToList();

                if (findReplaceActions.Count != 0)
                {
                    IActiveEditorService                 activeEditorService          = workingContext.DlcManager.LoadByDlcId<IActiveEditorService>(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.FrameApplication.ActiveEditorService, ThrowOnError.No);
                    IExtendedFindReplaceMessageBoxHelper findReplaceMessageBoxHelper  = new ExtendedFindReplaceMessageBoxHelper(workingContext);
                    IFeedbackService                     feedBackService              = workingContext.DlcManager.LoadByDlcId<IFeedbackService>(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.CommonServices.FeedbackService, ThrowOnError.Yes);
                    DynamicActiveViewFrameDetourFactory  dynamicActiveViewFrameDetour = new DynamicActiveViewFrameDetourFactory();
                    m_FindReplaceController = new FindReplaceController(findReplaceActions, activeEditorService, findReplaceMessageBoxHelper, dynamicActiveViewFrameDetour);
                    var mainFrame = workingContext.DlcManager.Load((string)Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.CommonServices.CommandProcessor) as ICommandProcessor;
                  
                    m_FindReplaceController.CommandProcessor = mainFrame;
                    m_FindReplaceController.FeedbackService = feedBackService;
                }
            }
        }

        /// <summary>
        /// Narrows the controller to the find/replace actions of visible frames only. It requires
        /// an existing controller, since the field is used without a null check.
        /// </summary>
        public void InitFindReplaceControllerWhileSwitching()
        {
            var findReplaceActions = m_ViewFrames
                .Where(frame => frame.Visible)
                .Select(frame => frame)
                .Select(frame => frame.View).ExcludeNull()
                .Select(view => view.GetService<IFindReplaceActions>())
                .ExcludeNull()
                .ToList();

            m_FindReplaceController.SetFindReplaceAction(findReplaceActions);
        }

        /// <summary>
        /// Creates the MRU service only when the given frame has a working context and a controller
        /// exists. The controller is cast to FindReplaceDataContainerDefault, which the MRU service
        /// takes as its data container.
        /// </summary>
        public void InitFindReplaceMruService(IViewFrame mainViewFrame)
        {
            if (mainViewFrame.WorkingContext != null && m_FindReplaceController != null)
            {
                m_FindReplaceMRUService = new FindReplaceMRUService((Siemens.Automation.FrameApplication.FindReplace.FindReplaceDataContainerDefault)m_FindReplaceController, mainViewFrame.WorkingContext);
            }
        }

        #region IDisposable

        /// <summary>
        /// Disposes only the controller and MRU service; the view frames themselves are not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            if (m_FindReplaceController != null)
            {
                m_FindReplaceController.Dispose();
            }

            if (m_FindReplaceMRUService != null)
            {
                m_FindReplaceMRUService.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Index 0 always holds the frame passed to the constructor, because sub frames are only
        /// appended after it.
        /// </summary>
        public IViewFrame MainViewFrame
        {
            get { return m_ViewFrames[0]; }
        }

        public IList<IViewFrame> ViewFrames
        {
            get { return m_ViewFrames; }
        }

        private IList<IViewFrame> m_ViewFrames;
        private FindReplaceController m_FindReplaceController;
        private FindReplaceMRUService m_FindReplaceMRUService;
    }
}
