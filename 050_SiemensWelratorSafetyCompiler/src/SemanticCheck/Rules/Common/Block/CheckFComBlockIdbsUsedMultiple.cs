using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using FM = Siemens.Welrator.Safety.Interface.FeedbackMessage;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Check if the IDB of an F-communication block (send, receive or communication control) is
    /// called more than once: each connection needs an instance DB of its own.
    /// </summary>
    internal class CheckFComBlockIdbsUsedMultiple : CheckFBlockIdbsInMultibleRtgsBase
    {
        /// <summary>
        /// Plain-role blocks of the integrated or external library in either communication group (the
        /// F-communication blocks, as the data access limitations tell their DBs).
        /// </summary>
        protected override bool IsRelevantFunctionType(IFBlockExtension fBlockExtension)
        {
            return fBlockExtension.Role == BlockMainRole.Plain &&
                   (fBlockExtension.Origin == BlockOrigin.IntegratedLibrary || fBlockExtension.Origin == BlockOrigin.ExternalLibrary) &&
                   (fBlockExtension.Group == BlockGroup.Communication || fBlockExtension.Group == BlockGroup.LegacyCommunication);
        }

        protected override FM FeedbackMessage
        {
            get { return FM.ErrFcommunicationIdbMultipleUsed; }
        }

        protected override IEnumerable<object> GetMessageParameters(IFInstanceDataBlock idb)
        {
            yield return idb.BlockName;
        }

        /// <summary>
        /// True when the instance DB is called more than once over all runtime groups.
        /// </summary>
        protected override bool CheckMultipleUsage(IFInstanceDataBlock idb)
        {
            return Context.Analyzer.IsIdbUsedMultiple(idb);
        }
    }
}
