/*
 * Entry point for the define, rename and rewire symbol dialogs of one code block. The Can methods
 * ask NewSymbolService whether a session could be created in the matching mode. The Show methods
 * create the session, build a dialog through the injected factory and show it at a rectangle, then
 * commit or cancel the session depending on the result. In both edit methods isRename selects
 * Rename, and false selects Rewire. It also builds a modal feedback for the no-operands case and
 * forwards define pre-filtering to the service.
 */
using System;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    public sealed class NewSymbolDialogSupport : INewSymbolDialogSupport
    {
        #region Fields

        private readonly ICodeBlock m_CodeBlock;
        private readonly INewSymbolDialogFactory m_DialogFactory;
        /// <summary>
        /// Used by every call; GetDialogCaption reads its current Mode.
        /// </summary>
        private readonly NewSymbolService m_NewSymbolService;

        #endregion

        #region ctor

        public NewSymbolDialogSupport(NewSymbolService newSymbolService, ICodeBlock codeBlock, INewSymbolDialogFactory dialogFactory)
        {
            if (codeBlock == null)
                throw new ArgumentNullException("codeBlock");

            if(dialogFactory == null)
                throw new ArgumentNullException("dialogFactory");

            m_CodeBlock = codeBlock;
            m_DialogFactory = dialogFactory;
            m_NewSymbolService = newSymbolService;
        }
        #endregion

        #region INewSymbolDialogSupport implementation
        public bool CanShowDefine(RefIDsAndTypes refIDsAndTypes)
        {
            return CanCreateSession(Mode.Define, refIDsAndTypes);
        }

        public bool CanShowEdit(RefIDsAndTypes refIDsAndTypes, bool isRename)
        {
            return CanCreateSession(isRename ? Mode.Rename : Mode.Rewire, refIDsAndTypes);
        }

        public bool ShowDefine(RefIDsAndTypes refIDsAndTypes, Rectangle rect, bool showBelow)
        {
            return CreateSessionAndShowDialog(Mode.Define, refIDsAndTypes, rect, showBelow);
        }

        public bool ShowEdit(RefIDsAndTypes refIDsAndTypes, bool isRename, Rectangle rect, bool showBelow)
        {
            return CreateSessionAndShowDialog(isRename ? Mode.Rename : Mode.Rewire, refIDsAndTypes, rect, showBelow);
        }

        /// <summary>
        /// The title follows the service's current mode through GetDialogCaption, and the feedback
        /// is built with a modal display strategy.
        /// </summary>
        public IFeedback GetFeedbackForNoOperands()
        {
            var dialogCaption = GetDialogCaption();
            var feedback = new FeedbackBuilder()
                .SetTitle(dialogCaption)
                .SetServiceId(BlockEditorFrameFeedback.ServiceId)
                .SetMessageId(BlockEditorFrameFeedback.MessageIdNoOperandsToDefine)
                .SetDisplayStrategy(DisplayStrategy.Modal)
                .Build();

            return feedback;
        }

        /// <summary>
        /// Always pre-filters in Define mode for this support's code block.
        /// </summary>
        public void PreFilterDefine(RefIDsAndTypes refIDsAndTypes)
        {
            m_NewSymbolService.PreFilter(Mode.Define, m_CodeBlock, refIDsAndTypes);
        }
        #endregion

        #region Private Methods

        private bool CanCreateSession(Mode mode, RefIDsAndTypes refIDsAndTypes)
        {
            return m_NewSymbolService.CanCreateSession(mode, m_CodeBlock, refIDsAndTypes);
        }

        /// <summary>
        /// The session is created before the dialog, so the form can read its symbols and validity
        /// while it is built. OK returns whatever CommitSession returns, and any other result
        /// cancels the session and returns false. The using block disposes the form, which stores
        /// its grid layout for the next dialog.
        /// </summary>
        private bool CreateSessionAndShowDialog(Mode mode, RefIDsAndTypes refIDsAndTypes, Rectangle rect, bool showBelow)
        {
            m_NewSymbolService.CreateSession(mode, m_CodeBlock, refIDsAndTypes);

            using (var dlg = CreateNewSymbolDialog(m_NewSymbolService))
            {
                if (dlg.Show(rect, showBelow))
                {
                    return m_NewSymbolService.CommitSession();
                }
                m_NewSymbolService.CancelSession();
                return false;
            }
        }

        private INewSymbolDialog CreateNewSymbolDialog(NewSymbolService newSymbolService)
        {
            return m_DialogFactory.Create(newSymbolService);
        }

        /// <summary>
        /// Falls back to the Define caption for any mode other than the three listed.
        /// </summary>
        private MultiLanguageString GetDialogCaption()
        {
            var dlgCaption = new MultiLanguageString("DialogCaption_Define", typeof(NewSymbolDialogForm));
            switch (m_NewSymbolService.Mode)
            {
                case Mode.Define:
                    dlgCaption = new MultiLanguageString("DialogCaption_Define", typeof(NewSymbolDialogForm));
                    break;
                case Mode.Rename:
                    dlgCaption = new MultiLanguageString("DialogCaption_Rename", typeof(NewSymbolDialogForm));
                    break;
                case Mode.Rewire:
                    dlgCaption = new MultiLanguageString("DialogCaption_Rewire", typeof(NewSymbolDialogForm));
                    break;
            }

            return dlgCaption;
        }
        #endregion
    }
}
