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
        /// The F-communication blocks of the integrated or external library, by the names the coded
        /// interface guideline treats as communication protocol blocks.
        /// </summary>
        protected override bool IsRelevantFunctionType(IFBlockExtension fBlockExtension)
        {
            if (fBlockExtension.Origin != BlockOrigin.IntegratedLibrary && fBlockExtension.Origin != BlockOrigin.ExternalLibrary)
            {
                return false;
            }

            switch (fBlockExtension.BlockName)
            {
                case BlockName.F_SENDDP:
                case BlockName.F_RCVDP:
                case BlockName.F_SENDS7:
                case BlockName.F_RCVS7:
                case BlockName.F_SENDBO:
                case BlockName.F_RCVBO:
                case BlockName.F_COMM_CTRL:
                    return true;
                default:
                    return false;
            }
        }

        protected override FM FeedbackMessage
        {
            get { return FM.ErrIdbNotUnique; }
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
