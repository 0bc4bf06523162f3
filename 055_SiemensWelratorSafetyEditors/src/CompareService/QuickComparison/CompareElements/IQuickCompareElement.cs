/*
 * One element of a quick compare: Compare takes a left and a right CPU, and Result exposes their
 * failsafe compare result.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    internal interface IQuickCompareElement
    {
        FailsafeCompareResult Result { get; }

        void Compare(ICpuBase leftObject, ICpuBase rightObject);
    }
}
