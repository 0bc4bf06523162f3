/*
 * Implements the printing factory on top of AbstractFactory. It hands the service container to the
 * base constructor and registers no services of its own.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Printing.Core
{
    internal class PrintingObjectFactory : AbstractFactory, IPrintingObjectFactory
    {
        public PrintingObjectFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // empty
        }

        /// <summary>
        /// Each call returns a new evaluator. That constructor throws ArgumentNullException when
        /// libraryKnowHow is null.
        /// </summary>
        public IPrintingEvaluator CreateBlockCodePrintingEvaluator(ILibraryKnowHow libraryKnowHow, IFailsafeObjectFactory failsafeObjectFactory)
        {
            return new BlockCodePrintingEvaluator(libraryKnowHow, failsafeObjectFactory);
        }
    }
}
