/*
 * Models one sequence: its number, localized title and comment, and lists of steps, transitions,
 * branches, end elements, connections and jumps. The Add methods create elements and links;
 * connections and jumps take IConnectable endpoints, so an element must exist before it can be
 * linked.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface ISequence : IContainCoreText
    {
        IDictionary<CultureInfo, string> Title { get; set; }

        int SequenceNumber { get; }

        IDictionary<CultureInfo, string> Comment { get; set; }

        IList<IStep> Steps { get; }

        IList<ITransition> Transitions { get; }

        IList<IBranch> Branches { get; }

        IList<IEndElement> EndElements { get; }

        IList<IConnection> Connections { get; }

        IList<IJump> Jumps { get; }

        /// <summary>
        /// warningTime and maxStepTime are strings that may be omitted, which leaves them null.
        /// </summary>
        IStep AddStep(int stepNumber, string stepName, string warningTime = null, string maxStepTime = null);

        IStep AddMissingStep(int stepNumber);

        ITransition AddMissingTransition(int transitionNumber);

        ITransition AddTransition(int tansitionNumber, string transitionName, NetworkLanguageType networkLanguage);

        IBranch AddBranch(int branchNumber, BranchType branchType, int cardinality);

        IEndElement AddEndElement();

        IConnection AddConnection(IConnectable from, IConnectable to);

        IConnection AddConnection(IConnectable from, IConnectable to, int fromOutIndex, int toInIndex);

        IJump AddJump(IConnectable from, IConnectable to);
    }
}
