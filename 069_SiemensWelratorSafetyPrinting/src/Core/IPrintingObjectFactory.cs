/*
 * Contract for building the block-code evaluator from library know-how and a failsafe object
 * factory.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Printing.Core
{
    public interface IPrintingObjectFactory
    {
        IPrintingEvaluator CreateBlockCodePrintingEvaluator(ILibraryKnowHow libraryKnowHow, IFailsafeObjectFactory failsafeObjectFactory);
    }
}
