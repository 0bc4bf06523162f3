/*
 * Creates the new-symbol dialog for a session, passing each form the stored working context and
 * making the block editor control's parent form its owner. Both constructor arguments are rejected
 * when null, so every form it creates gets a non-null working context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    internal sealed class NewSymbolDialogFormFactory : INewSymbolDialogFactory
    {
        #region fields

        private readonly IBlockEditorControlBase m_BlockEditorControl;
        private readonly IWorkingContext m_WorkingContext;

        #endregion

        public NewSymbolDialogFormFactory(IBlockEditorControlBase blockEditorControl, IWorkingContext workingContext)
        {
            if(blockEditorControl == null)
                throw new ArgumentNullException("blockEditorControl");

            if(workingContext == null)
                throw new ArgumentNullException("workingContext");

            m_BlockEditorControl = blockEditorControl;
            m_WorkingContext = workingContext;
        }

        #region INewSymbolDialogFactory implementation

        public INewSymbolDialog Create(NewSymbolService newSymbolService)
        {
            // Setting Owner ties the modal dialog to the editor's window.
            return new NewSymbolDialogForm(newSymbolService, m_WorkingContext)
                       {
                           Owner = m_BlockEditorControl.ParentForm
                       };
        }
        #endregion
    }
}
