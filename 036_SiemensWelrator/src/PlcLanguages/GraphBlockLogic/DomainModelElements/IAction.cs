/*
 * Describes one action by its event, interlock flag, qualifier and sequence of tokens.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IAction
    {
        string Event { get; }
        bool Interlock { get; }
        string Qualifier { get; }
        IEnumerable<IToken> Tokens { get; }
    }
}
