/*
 * Supplies two ordered lists of parameterless boolean rules, one for the pre-check and one for the
 * main check.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL
{
    internal delegate bool CheckBeforeUploadRuleDelegate();

    /// <summary>
	/// Creates rules for Check dialog
	/// </summary>
	internal interface IPlusCheckBeforeUploadRuleFactory
    {
        IList<CheckBeforeUploadRuleDelegate> GetPreCheckRules();
        IList<CheckBeforeUploadRuleDelegate> GetCheckRules();
    }
}
