using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Compares what belongs to software units rather than to their blocks.
    /// </summary>
    public static class UnitComparer
    {
        /// <summary>
        /// Whether two comments have the same text in every culture the target takes texts in (its download cultures).
        /// With <paramref name="missingEqualsEmpty"/>, a culture without text and one with an empty text are equal.
        /// </summary>
        public static bool IsCommentEqual(CoreTextAttribute leftComments, CoreTextAttribute rightComments, ICoreObject target, bool missingEqualsEmpty)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            if (leftComments == null || rightComments == null)
            {
                return leftComments == rightComments;
            }
            IEnumerable<CultureInfo> cultures = HwcnMethodFacade.Create(target.GetWorkingContext()).GetTargetCultureList(target);
            foreach (CultureInfo culture in cultures)
            {
                string left = leftComments[culture];
                string right = rightComments[culture];
                if (missingEqualsEmpty)
                {
                    left = left ?? string.Empty;
                    right = right ?? string.Empty;
                }
                if (!string.Equals(left, right, StringComparison.Ordinal))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
