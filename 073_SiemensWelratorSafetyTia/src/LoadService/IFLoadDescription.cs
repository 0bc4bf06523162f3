/*
 * Describes a failsafe download as the framework's plus download description together with the
 * block definitions it covers. The two Add methods put a delete instruction (by block class and
 * number) or a load instruction (by offline block) into it, and each returns the resulting S7 load
 * behavior type. ChangeLoadInstruction alters one block definition's instruction using the load
 * service data. Subscribers receive S7DownloadDescriptionModifiedEventArgs through the
 * DownloadDescriptionModified event.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IFLoadDescription
    {
        IPlusDownloadDescription PlusDownloadDescription { get; }
        IEnumerable<DownloadBlockDefinition> DownloadBlockDefinitions { get; }
        S7DownloadInstructionLoadBehaviorType AddDeleteInstruction(BlockClass blockType, int blockNumber);
        S7DownloadInstructionLoadBehaviorType AddLoadInstruction(ICoreObject offlineBlock, S7DownloadInstructionLoadBehaviorType loadBehaviorType, bool linkIn);
        void ChangeLoadInstruction(DownloadBlockDefinition dbd, ILoadServiceData loadServiceData);
        LoadMessageUpdater.FireLoadInstructionChanged FireS7DownloadDescriptionModifiedEvent { get; }
        event EventHandler<S7DownloadDescriptionModifiedEventArgs> DownloadDescriptionModified;
    }
}
