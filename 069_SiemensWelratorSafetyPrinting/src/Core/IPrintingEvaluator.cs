/*
 * Contract for deciding whether a given core object should be printed.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Printing.Core
{
    public interface IPrintingEvaluator
    {
        bool IsRelevantToPrint(ICoreObject printedObject);
    }
}
