/*
 * Declares how the convert process obtains its task factories, one per stage (pre, main, post,
 * data, model, and a null variant), and a task engine built for a given factory. Callers receive
 * every factory through this interface.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Core.ExternalSignatureService.Shared;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Services;
using Siemens.Welrator.Safety.Interface.SignatureService.SignatureSource;
using Siemens.Welrator.Safety.Interface.SignatureService.Trigger;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    internal interface IConvertFactory
    {
        /// <summary>
        /// The pre and post factories take the same inputs: the core context, a list of
        /// LibBlockGctxRelation entries, and a map from a string key to a set of strings.
        /// </summary>
        IConvertTaskFactory GetPreConvertTaskFactory(ICoreContext coreContext,
            IList<LibBlockGctxRelation> gctxRelationStorage,
            IDictionary<string, HashSet<string>> libraryBlocksUsedInFProgram);

        IConvertTaskFactory GetPostConvertTaskFactory(ICoreContext coreContext,
            IList<LibBlockGctxRelation> gctxRelationStorage,
            IDictionary<string, HashSet<string>> libraryBlocksUsedInFProgram);

        IConvertTaskFactory GetMainConvertTaskFactory(ConvertScope convertScope);

        /// <summary>
        /// The returned engine is built from the factory that is passed in.
        /// </summary>
        ITaskEngine GetTaskEngine(IConvertTaskFactory convertTaskFactory);

        IConvertTaskFactory GetDataConvertTaskFactory(Siemens.Welrator.Lang.Upgrade.DOL.IUpgradeLog upgradeLog);

        /// <summary>
        /// The model and null factories both take the model-upgrade object of the upgrade run.
        /// </summary>
        IConvertTaskFactory GetModelConvertTaskFactory(Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade);

        IConvertTaskFactory GetNullConvertTaskFactory(Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade);
    }
}
