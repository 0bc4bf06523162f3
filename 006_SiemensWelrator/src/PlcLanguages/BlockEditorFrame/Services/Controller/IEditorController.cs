/*
 * Internal controller over open editors. CloseEditors returns an IEditorRestoreSession that
 * RestoreEditors accepts, so a caller keeps that session between the two calls. AnnounceEditors
 * takes the editors with a feedback id, a caption and a display strategy.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    internal interface IEditorController
    {
        IEnumerable<IEditor> GetOpenedEditors();
        void AnnounceEditors(IEnumerable<IEditor> editorsToClose, FeedbackId feedbackId, MultiLanguageString msgBoxCaptionId, Siemens.Automation.CommonServices.DisplayStrategy displayStrategy);
        IEditorRestoreSession CloseEditors(IEnumerable<IEditor> editorsToClose);
        void RestoreEditors(IEditorRestoreSession session);
    }
}
