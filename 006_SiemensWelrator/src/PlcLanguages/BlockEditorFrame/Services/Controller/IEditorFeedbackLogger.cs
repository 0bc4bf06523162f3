/*
 * Internal logger that takes editors, a MultiLanguageString title, a FeedbackId and a
 * DisplayStrategy, the same trio that AnnounceEditors receives, and returns an IMessageCell.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    internal interface IEditorFeedbackLogger
    {
        IMessageCell Log(IEnumerable<IEditor> editors, MultiLanguageString title, FeedbackId feedbackId, DisplayStrategy displayStrategy);
    }
}
