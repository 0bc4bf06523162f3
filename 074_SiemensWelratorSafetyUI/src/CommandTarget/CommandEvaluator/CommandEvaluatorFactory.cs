/*
 * Creates the command evaluators of the safety editor; it registers no services of its own, and
 * each evaluator is built around the command it is asked about.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.UI.CommandTarget.CommandEvaluator
{
    /// <summary>
    /// Creates the evaluators that decide whether the safety editor runs a command.
    /// </summary>
    internal class CommandEvaluatorFactory : AbstractFactory, ICommandEvaluatorFactory
    {
        public CommandEvaluatorFactory(IServiceContainer serviceContainer) : base(serviceContainer) { }

        protected override void RegisterServices()
        {
        }

        /// <summary>
        /// Each call returns a new evaluator bound to the given command.
        /// </summary>
        public ICommandEvaluator CreateOpenSaeFromGlobalSearchEvaluator(ICommand command)
        {
            return new OpenSaeFromGlobalSearchEvaluator(command);
        }
    }
}
