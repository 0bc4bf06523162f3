using System.Linq;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    /// <summary>
    /// The named flags make rule definitions readable, so a rule call shows OrderRelevant rather
    /// than a bare true.
    /// </summary>
    internal class GroupRuleConstants
    {
        /// <summary>
        /// The order of the instructions in this group is relevant.
        /// </summary>
        public const bool OrderRelevant = true;

        /// <summary>
        /// The order of the instructions in this group is irrelevant.
        /// </summary>
        public const bool OrderIrrelevant = false;

        /// <summary>
        /// A terminating instruction always ends with an S-instruction.
        /// </summary>
        public const bool InstructionAlwaysTerminating = true;

        /// <summary>
        /// A terminating instruction never ends with an S-instructio
        /// </summary>
        public const bool InstructionNeverTerminating = false;


        /// <summary>
        /// Block root rule to endpoint rule.
        /// </summary>
        public static readonly GroupRule BlockRootRule = new GroupRule(SystemElreViatemSignatureCodeGroup.BlockRoot, OrderRelevant, InstructionNeverTerminating, Enumerable.Empty<SystemElreViatemSignatureCodeGroup>());
    }
}
