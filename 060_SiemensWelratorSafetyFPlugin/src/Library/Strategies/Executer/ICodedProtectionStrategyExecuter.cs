/*
 * Runs coded protection strategies for one failsafe code node at a given priority and hands them
 * the shared stack data.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.FPlugin.Library.Data;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Executer
{
    internal interface ICodedProtectionStrategyExecuter
    {
        void ExecuteStrategies(IFailsafeCodeElement failsafeCodeNode, IStackData stackData, CodedProtectionTaskPriority priority);
    }
}
