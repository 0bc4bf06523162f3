/*
 * Quick comparison of two CPUs. Compare takes the compare information for both sides. General,
 * Password and Program expose separate general, protection and online program results.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeCompareService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison
{
    internal interface IQuickCompare
    {
        void Compare(ICompareInformation<ICpuBase> compareInformation);

        FailsafeGeneralLeafComparisonResult General { get; }

        FailsafeProtectionLeafComparisonResult Password { get; }

        OnlineCompareState Program { get; }
    }
}
