/*
 * Extends make logging with per-block state: a current item set through SetCurrentItem, result
 * logging that returns a MakeState, message-cell lookup and a disposable bulk logging gate.
 * Several members take a flag that tells the first make loop apart from the second, so callers
 * must pass the loop that is running.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.Build.DOL;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.CrossReferenceService;
using Siemens.Welrator.Lang.DAT.Build;
using Siemens.Welrator.Lang.Make.DOL;
using static Siemens.Welrator.Lang.Make.DOL.MakeContext;
using Siemens.Welrator.Lang.Make.DOLPrivate;

using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Make.Tia;
using Siemens.Welrator.Lang.PLInterface.Symbols;
using Siemens.Welrator.Lang.Project;
using Siemens.Welrator.Lang.ProjectObject;
using Siemens.Welrator.Lang.Projects.AutomationPool.Itf;
using Siemens.Welrator.Lang.Projects.CreationAndOpenService.Itf;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    public interface IMakeLoggingInternal : IMakeLogging
    {
        string MsgCompileSucceeded { get; }
        string MsgCompileFailed { get; }
        IIECPLObject CurrentItem { get; }
        void Close();
        IIecplFeedbackContext GetIecplFeedbackContext();
        /// <summary>
        /// The gate ends when the returned object is disposed, usually with a using block; if it is
        /// not disposed, the gate stays open.
        /// </summary>
        IDisposable CreateBulkLoggingGate();
        MakeState LogAllBlocksAreUpToDate(IMakeSelection selection, bool finalizeCompilation);
        void FlushAdditionalMessages(IMakeSelection selection);
        MakeState CheckMessagesForError();
        /// <summary>
        /// isFirstMakeLoop defaults to false, so callers in the first loop must pass true
        /// explicitly.
        /// </summary>
        MakeState LogBlockCompileResult(MakeState res, bool isFirstMakeLoop = false);
        void LogBlockAdaptedMessage(bool isSecondMakeLoop);
        /// <summary>
        /// block defaults to null, so the method can be called without naming a block.
        /// </summary>
        MakeState ResetMessagesOnSecondCompile(IIECPLObject block = null);
        void CreateUdtFolderMsgCell();
        void SetCurrentItem(IIECPLObject block, bool isSecondMakeLoop = false);
        IMessageCell GetParentMessage(ICoreObject coreObject);
        bool ResetMsgOnCompile(ICoreObject block);
    }
}
