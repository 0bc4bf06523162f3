/*
 * Exposes the set of coded protection strategies and creates a strategy executer.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Executer;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Factory
{
    internal interface ICodedProtectionStrategyFactory
    {
        IEnumerable<ICodedProtectionStrategy> Strategies { get; }
        ICodedProtectionStrategyExecuter CreateStrategyExecuter();
    }
}
