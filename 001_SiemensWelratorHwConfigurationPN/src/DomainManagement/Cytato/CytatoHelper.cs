using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Cytato
{
    /// <summary>
    /// The IRT planning helper of a sync domain as the Cytato writers and readers use it: the planner helper's
    /// settings, frame lookups and DFP frame filling, with the results of a planning step.
    /// </summary>
    internal class CytatoHelper : PnPlannerHelper
    {
        /// <summary>How the calculation of the IRT top islands ended.</summary>
        internal enum ResultTypes
        {
            CalculationCompleted,
            MoreThanOneIsland,
            NoIsland
        }

        public CytatoHelper(AcfSyncDomain acfSyncDomain) : base(acfSyncDomain)
        {
        }

        /// <summary>
        /// The result of one planning step: its type with a description, or a message id with its parameters.
        /// </summary>
        internal class CytatoResult
        {
            public CytatoConstants.CytatoResultType ResultType { get; set; }

            public string MessageId { get; set; }

            public string[] MessageParameters { get; set; }

            public string Description { get; set; }

            /// <summary>Further values of the result by name (e.g. the DFP frame modifications).</summary>
            public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

            public CytatoResult(CytatoConstants.CytatoResultType resultType, string description)
            {
                ResultType = resultType;
                Description = description;
                MessageId = string.Empty;
            }

            public CytatoResult(CytatoConstants.CytatoResultType resultType, string messageId, string[] messageParameters)
            {
                ResultType = resultType;
                Description = string.Empty;
                MessageId = messageId;
                MessageParameters = messageParameters;
            }
        }
    }
}
